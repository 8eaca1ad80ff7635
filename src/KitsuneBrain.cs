/*
 * Chooses the Kitsune's turns. The fight, search and wander hooks each first check the bubbled
 * status. While it is active the monster bursts the bubble, rests, or quietly clears the effect,
 * depending on its safety and whether the player can see it. Otherwise the fight hook tries four
 * abilities in a fixed priority order (railgun, bullet, recharge, bubble) and returns the first
 * whose conditions hold, or null when none applies. Start caches the effect index and the
 * ActiveEffects component, so the hooks rely on Start having run first.
 */
using UnityEngine;

public class KitsuneBrain : MonsterBrain
{
    public GameObject bubbled;

    private int bubbledEffectIndex;
    private ActiveEffects activeEffects;

    public KitsuneBrain() : base() {}

    void Start() {
        // This index is resolved once from the bubbled prefab, and every UnderEffect and
        // RemoveStatusEffect call below uses it.
        bubbledEffectIndex = StatusEffectIndex.GetIndex(bubbled);

        activeEffects = GetComponent<ActiveEffects>();
    }

    public override IAction GetInFightAction(Actor target) {
        int currentSp = actor.stats.sp.currentValue;

        float distanceToTarget = Vector3.Distance(actor.transform.position, target.transform.position);
        Vector3 directionToTarget = actor.transform.position - target.transform.position;
        // The vector runs from target to actor, but only its zero tests matter, so the sign is
        // irrelevant. An offset of (3,0) counts as aligned (same row or column); (2,1) does not.
        bool isOrthogonallyAligned = (directionToTarget.x == 0 || directionToTarget.y == 0);

        // Each ability slot pairs with the pooled action one index higher: abilities[3] with
        // GetAction(4), abilities[0] with GetAction(1), and so on.
        Ability[] abilities = actionPool.GetAbilities();

        // Whether the actor's own tile is harmful. The bubble branch and the decision to cast a
        // new bubble both use this.
        bool inDanger = actor.game.level.IsHarmful(actor.transform.position);

        // If we are under the effects of bubbled, actor's entire focus will be on bursting the bubble
        if (activeEffects.UnderEffect(bubbledEffectIndex)) {
            // The bubble is burst only on a safe tile with at least half HP. Integer division
            // rounds down, so with a maximum of 15 the threshold is 7 and an HP of 7 qualifies. In
            // every other case the monster rests inside the bubble.
            if (!inDanger && actor.stats.hp.currentValue >= (actor.stats.hp.maximumValue / 2)) {
                if (actor.visibility.playerVisible) {
                    // When the player can see it, the burst plays through the BubbledUpEffect
                    // child and the turn costs a 0.5 EmptyAction.
                    actor.GetComponentInChildren<BubbledUpEffect>().BurstBubble();
                    return new EmptyAction(0.5f);
                } else {
                    // Out of sight, the effect is removed directly and UpdateEffects refreshes the
                    // component. Returning null leaves the turn to the normal state behaviour.
                    activeEffects.RemoveStatusEffect(bubbledEffectIndex);
                    activeEffects.UpdateEffects();
                    return null;
                }
            } else {
                return new RestAction();
            }
        } else {
            Ability railgun = abilities[3];
            AuraRailgunAnimated a_railgun = (AuraRailgunAnimated) actionPool.GetAction(4);
            // The railgun's range comes from the array indexed by its current level. The shot also
            // needs a shared row or column with the target.
            if (a_railgun.CanPerform(actor) && isOrthogonallyAligned && distanceToTarget <= a_railgun.range[railgun.level]) {
                a_railgun.Init(TargetingPart.NOT_NEEDED);
                return a_railgun;
            }

            Ability bullet = abilities[0];
            AuraBulletAnimated a_bullet = (AuraBulletAnimated) actionPool.GetAction(1);
            // A level of -1 means the ability is unlearned, and checking it first keeps the cost
            // lookup in bounds. Distance must exceed 1, so the bullet is not fired at an
            // orthogonal neighbour, and a shooting line within the FOV size is required.
            if (bullet.level >= 0 && bullet.cost[bullet.level] <= currentSp &&
                distanceToTarget > 1 &&
                Brezenham.CanMakeShootingLine(actor.transform.position, target.transform.position, actor.fov.size, actor.game.level)) {
                a_bullet.Init(TargetingPart.NOT_NEEDED);
                return a_bullet;
            }

            Ability recharge = abilities[2];
            RechargeAnimated a_recharge = (RechargeAnimated) actionPool.GetAction(3);
            // Recharge is used only when it is off cooldown and SP is below half. With a maximum
            // of 20, that means 9 or less.
            if (recharge.level >= 0 && recharge.activeCooldown == 0 && currentSp < actor.stats.sp.maximumValue / 2) {
                a_recharge.Init();
                return a_recharge;
            }

            Ability bubble = abilities[1];
            AuraBubbleAnimated a_bubble = (AuraBubbleAnimated) actionPool.GetAction(2);
            if (bubble.level >= 0 && bubble.cost[bubble.level] <= currentSp) {
                // The bubble is defensive: it is cast only below half HP or when standing on a
                // harmful tile.
                if (actor.stats.hp.currentValue < (actor.stats.hp.maximumValue / 2) || inDanger) {
                    a_bubble.Init();
                    return a_bubble;
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Same bubble handling as the fight hook, but the harmful-tile check is computed here because
    /// no other code in this hook needs it.
    /// </summary>
    public override IAction GetInSearchAction() {
        // If we are under the effects of bubbled, actor's entire focus will be on bursting the bubble
        if (activeEffects.UnderEffect(bubbledEffectIndex)) {
            bool inDanger = actor.game.level.IsHarmful(actor.transform.position);
            if (!inDanger && actor.stats.hp.currentValue >= (actor.stats.hp.maximumValue / 2)) {
                if (actor.visibility.playerVisible) {
                    actor.GetComponentInChildren<BubbledUpEffect>().BurstBubble();
                    return new EmptyAction(0.5f);
                } else {
                    activeEffects.RemoveStatusEffect(bubbledEffectIndex);
                    activeEffects.UpdateEffects();
                    return null;
                }
            } else {
                return new RestAction();
            }
        }
        return null;    // Revert to normal search state behaviour
    }

    /// <summary>
    /// Identical bubble handling while wandering. Null means no special action.
    /// </summary>
    public override IAction GetWanderingAction() {
        // If we are under the effects of bubbled, actor's entire focus will be on bursting the bubble
        if (activeEffects.UnderEffect(bubbledEffectIndex)) {
            bool inDanger = actor.game.level.IsHarmful(actor.transform.position);
            if (!inDanger && actor.stats.hp.currentValue >= (actor.stats.hp.maximumValue / 2)) {
                if (actor.visibility.playerVisible) {
                    actor.GetComponentInChildren<BubbledUpEffect>().BurstBubble();
                    return new EmptyAction(0.5f);
                } else {
                    activeEffects.RemoveStatusEffect(bubbledEffectIndex);
                    activeEffects.UpdateEffects();
                    return null;
                }
            } else {
                return new RestAction();
            }
        }
        return null;
    }
}
