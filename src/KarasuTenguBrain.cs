/*
 * Chooses the Karasu Tengu's fight actions and clears its Synchro-Strike charging status outside a
 * fight. While that status is active it rests in a fight; when searching or wandering it removes
 * the status and returns null. Otherwise Kazekiri, Smokescreen, Blind Spot and Synchro-Strike are
 * tried in order, the last two only when a cell next to the target is free for the actor. The
 * smoke-cloud index comes from the map effect table and the charging index from the status effect
 * table, both resolved in Start.
 */
using UnityEngine;
using PathFinding;

public class KarasuTenguBrain : MonsterBrain {

    public GameObject smokeCloudEffect;
    public GameObject synchroStrikeChargingEffect;

    private int smokeCloudEffectIndex;
    private int synchroStrikeChargingEffectIndex;

    private ActiveEffects activeEffects;
    
    public KarasuTenguBrain() { }
    
    private void Start() {
        // Smoke is a map effect read through EffectsAt, so its index comes from EffectIndex rather
        // than StatusEffectIndex.
        smokeCloudEffectIndex = EffectIndex.GetIndex(smokeCloudEffect);
        synchroStrikeChargingEffectIndex = StatusEffectIndex.GetIndex(synchroStrikeChargingEffect);
        activeEffects = GetComponent<ActiveEffects>();
    }

    public override IAction GetInFightAction(Actor target) {
        Level level = actor.game.level;
        Vector3 pos = actor.transform.position;
        Vector3 targetPos = target.transform.position;
        float dist = Vector3.Distance(pos, targetPos);

        Ability[] abilities = actionPool.GetAbilities();

        // While charging it waits in place instead of acting.
        if (activeEffects.UnderEffect(synchroStrikeChargingEffectIndex)) {
            return new RestAction();
        }

        // Kazekiri
        var kazekiri = (KazekiriAnimated)actionPool.GetAction(1);
        if (kazekiri.CanPerform(actor) && kazekiri.IsValidTarget(actor, target)) {
            kazekiri.Init(TargetingPart.NOT_NEEDED);
            return kazekiri;
        }

        // Smokescreen
        var smokescreen = (SmokescreenAnimated)actionPool.GetAction(2);
        // Smokescreen only with the target closer than 2 and no smoke cloud on the actor's own
        // cell; a cell without a pile counts as smoke-free.
        if (dist < 2f && smokescreen.CanPerform(actor)) {
            EffectPile piles = level.EffectsAt(pos);
            if (piles == null || !piles.Contains(smokeCloudEffectIndex)) {
                smokescreen.Init(TargetingPart.NOT_NEEDED);
                return smokescreen;
            }
        }

        // Blind Spot
        var blindSpot = (BlindSpotAnimated)actionPool.GetAction(3);
        var blindSpotAbility = abilities[2];
        // The limit is the level's range plus 1, so with range 3 targets under 4 away qualify.
        if (blindSpot.CanPerform(actor) && dist < blindSpot.range[blindSpotAbility.level] + 1f) {
            // Cell behind the target: one step left when it faces right, one step right otherwise;
            // e.g. a right-facing target at (4,2) gives (3,2).
            Vector3 normal = target.facingRight ? new Vector3(-1f, 0f) : new Vector3(1f, 0f);
            Vector3 unoccupied = targetPos + normal;
            if (actor.CanOccupy(unoccupied)) {
                Actor other = level.ActorAt(unoccupied);
                // The cell may hold the actor itself, as when it already stands there.
                if (other == null || other == actor) {
                    blindSpot.Init(TargetingPart.NOT_NEEDED);
                    return blindSpot;
                }
            }
        }

        // Synchro-Strike
        var synchroStrike = (SynchroStrikeAnimated)actionPool.GetAction(4);
        // Needs range 2 or more and any free neighbouring cell of the target in SquareGrid.DIRS
        // order; the first free one is enough, and the cell itself is not passed to the action.
        if (synchroStrike.CanPerform(actor) && dist >= 2f) {
            foreach (Vector2 dir in SquareGrid.DIRS) {
                Vector3 unoccupied = new Vector3(dir.x, dir.y, 0) + target.transform.position;
                if (actor.CanOccupy(unoccupied)) {
                    Actor other = level.ActorAt(unoccupied);
                    if (other == null || other == actor) {
                        synchroStrike.Init(TargetingPart.NOT_NEEDED);
                        return synchroStrike;
                    }
                }
            }
        }

        return null;
    }

    public override IAction GetInSearchAction() {
        if (activeEffects.UnderEffect(synchroStrikeChargingEffectIndex)) {
            activeEffects.RemoveStatusEffect(synchroStrikeChargingEffectIndex);
            activeEffects.UpdateEffects();
            return null;
        }

        return null;
    }

    public override IAction GetWanderingAction() {
        if (activeEffects.UnderEffect(synchroStrikeChargingEffectIndex)) {
            activeEffects.RemoveStatusEffect(synchroStrikeChargingEffectIndex);
            activeEffects.UpdateEffects();
            return null;
        }
        
        return null;
    }
}
