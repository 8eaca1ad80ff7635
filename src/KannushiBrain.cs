/*
 * Decides the Kannushi's actions in fight, while wandering and while searching, around a
 * meditation status effect during which it rests until its SP is full. In a fight it first handles
 * meditation, then, when hurt, may rest or walk in response to monster-neutral actors beside it,
 * and finally tries Ki Echo, Ki Stance, Mass Exorcism and Ki Arrow in that order. Wandering may
 * start action 3 at random, and searching ends meditation once SP is full. The meditation index
 * and own ActiveEffects are cached in Start.
 */
using UnityEngine;

public class KannushiBrain : MonsterBrain {

    public GameObject meditation;

    private int meditationEffectIndex;

    private ActiveEffects activeEffects;

    private int prevTurnHp;

    public KannushiBrain() { }
    
    private void Start() {
        meditationEffectIndex = StatusEffectIndex.GetIndex(meditation);
        activeEffects = GetComponent<ActiveEffects>();
    }

    public override IAction GetInFightAction(Actor target) {
        int actorSp = actor.stats.sp.currentValue;
        Vector3 pos = actor.transform.position;
        // Any missing HP counts as hurt.
        bool isHurt = actor.stats.hp.currentValue != actor.stats.hp.maximumValue;
        float dist = Vector3.Distance(actor.transform.position, target.transform.position);

        Ability[] abilities = actionPool.GetAbilities();

        bool underMeditationStatus = activeEffects.UnderEffect(meditationEffectIndex);
        // While meditating it rests until SP reaches the maximum, then drops the effect and goes
        // on to choose a normal action in the same turn.
        if (underMeditationStatus) {
            if (actorSp < actor.stats.sp.maximumValue) {
                return new RestAction();
            } else {
                activeEffects.RemoveStatusEffect(meditationEffectIndex);
                // Each removal is followed by UpdateEffects before anything reads the effects
                // again.
                activeEffects.UpdateEffects();
            }
        }

        // If Kannushi is afraid to approach the enemy between its HP is full
        if (isHurt) {
            // Cells of the line toward the target; line[0] is the only one examined.
            Vector2[] line = Brezenham.MakeLine(pos, target.transform.position, true);
            Actor other = actor.game.level.ActorAt(line[0]);
            // A monster-neutral actor in that cell makes it rest instead of going on.
            if (other != null && other.Team == Constants.MONSTER_NEUTRAL_TEAM) {
                return new RestAction();
            } else if (actor.status.canMove) {
                // Offset from that cell back to the actor, used only when it is straight; each
                // nonzero part is divided by its absolute value, e.g. (-2, 0) becomes (-1, 0) and
                // (0, 3) becomes (0, 1).
                Vector3 diff = pos - new Vector3(line[0].x, line[0].y, 0);
                if (diff.x == 0 || diff.y == 0) {
                    diff.x /= diff.x == 0 ? 1 : Mathf.Abs(diff.x);
                    diff.y /= diff.y == 0 ? 1 : Mathf.Abs(diff.y);
                    other = actor.game.level.ActorAt(pos + diff);
                    // It walks that way only when a monster-neutral actor stands at pos + diff.
                    if (other != null && other.Team == Constants.MONSTER_NEUTRAL_TEAM) {
                        return new WalkAction(diff);
                    }
                }
            }
        }

        // Ki Echo
        var kiEcho = (KiEchoAnimated)actionPool.GetAction(2);
        // Ki Echo fires when the target is more than 1 but at most 2 away, or at any range while
        // hurt.
        if ((dist > 1f && dist <= 2f) || isHurt) {
            if (kiEcho.CanPerform(actor)) {
                kiEcho.Init(TargetingPart.NOT_NEEDED);
                return kiEcho;
            }
        }

        // Ki Stance
        var kiStanceAbility = abilities[2];
        var kiStance = (KiStanceAnimated)actionPool.GetAction(3);
        // Ki Stance has no cost check: it is used when SP is exactly 0 and the ability is learned
        // and off cooldown.
        if (kiStanceAbility.level >= 0 && actorSp == 0 &&
            kiStanceAbility.activeCooldown == 0) {
            kiStance.Init();
            return kiStance;
        }

        // Mass Exorcism
        var massExorcismAbility = abilities[3];
        var massExorcism = (MassExorcismAnimated)actionPool.GetAction(4);
        if (massExorcismAbility.level >= 0 &&
            massExorcismAbility.cost[massExorcismAbility.level] <= actorSp) {
            // Near targets (under 3) or targets at or below this level's purge limit; e.g. a limit
            // of 10 lets it hit a distant target on 10 HP.
            if (dist < 3f ||
                target.stats.hp.currentValue <= massExorcism.purgeLimit[massExorcismAbility.level]) {
                massExorcism.Init();
                return massExorcism;
            }
        }

        // Ki Arrow
        var kiArrowAbility = abilities[0];
        var kiArrow = (KiArrowAnimated)actionPool.GetAction(1);
        // Ki Arrow keeps to range 2 or more and needs a clear shooting line within the field of
        // view.
        if (kiArrowAbility.level >= 0 && kiArrowAbility.cost[kiArrowAbility.level] <= actorSp &&
            dist >= 2f &&
            Brezenham.CanMakeShootingLine(actor.transform.position, target.transform.position,
            actor.fov.size, actor.game.level)) {
            kiArrow.Init(TargetingPart.NOT_NEEDED);
            return kiArrow;
        }
        
        return null;
    }

    public override IAction GetWanderingAction() {
        if (activeEffects.UnderEffect(meditationEffectIndex)) {
            return new RestAction();
        }

        // About one wandering turn in twenty starts action 3, if it is learned, affordable and off
        // cooldown.
        if (Random.value < 0.05f) {
            // Ability slot 2 is the power of action 3, Ki Stance, for the cost and cooldown check.
            var meditationAbility = actionPool.GetAbilities()[2];
            if (meditationAbility.level >= 0 && meditationAbility.cost[meditationAbility.level] <= actor.stats.sp.currentValue &&
                meditationAbility.activeCooldown == 0) {
                var meditation = actionPool.GetAction(3);
                meditation.Init(null);
                return meditation;
            }
        }

        return null;
    }

    public override IAction GetInSearchAction() {
        if (activeEffects.UnderEffect(meditationEffectIndex)) {
            // Full SP ends meditation and returns null; otherwise it keeps resting.
            if (actor.stats.sp.currentValue == actor.stats.sp.maximumValue) {
                activeEffects.RemoveStatusEffect(meditationEffectIndex);
                activeEffects.UpdateEffects();
                return null;

            } else {
                return new RestAction();
            }
        }
        
        return null;
    }
}
