/*
 * Chooses Aobouzu's moves, checking options in a fixed order. In a fight it tries fade away, then
 * the terrifying screech, then copy mouth, and returns null when none applies. Fade away needs SP
 * for the ability's current level, distance over 1 and the actor not already invisible. The
 * screech needs the target not already terrified. Copy mouth needs distance under 2 and better
 * damage than the actor has now. While wandering it sometimes picks rope ripper.
 */
using UnityEngine;


public class AobouzuBrain : MonsterBrain
{
    public GameObject invisible, terrified;
    private int invisibleEffectIndex, terrifiedEffectIndex;

    void Start()
    {
        // Effect indices are looked up once here, so each turn's checks compare plain ints.
        invisibleEffectIndex = StatusEffectIndex.GetIndex(invisible);
        terrifiedEffectIndex = StatusEffectIndex.GetIndex(terrified);
    }

    public override IAction GetInFightAction(Actor target)
    {
        int currentSp = actor.stats.sp.currentValue;
        float distance = Vector3.Distance(actor.transform.position, target.transform.position);
        Ability[] abilities = actionPool.GetAbilities();
        Ability fadeAway = abilities[0];

        // A negative level is rejected before it indexes the cost array; distance is in
        // straight-line world units, so at 1 or closer this branch is skipped.
        if (fadeAway.level >= 0 && fadeAway.cost[fadeAway.level] <= currentSp
            && distance > 1 && !actor.GetComponent<ActiveEffects>().UnderEffect(invisibleEffectIndex))//fadeaway
        {
            AnimatedAction fadeAwayAction = actionPool.GetAction(1);
            fadeAwayAction.Init(null);
            return fadeAwayAction;
        }

        ScreamAnimated terrifyingScreech = (ScreamAnimated)actionPool.GetAction(2);
        if (terrifyingScreech.CanPerform(actor) && !target.GetComponent<ActiveEffects>().UnderEffect(terrifiedEffectIndex))
        {
            terrifyingScreech.Init(null);
            return terrifyingScreech;
        }

        // Ability slots and action-pool slots are offset by one here: ability 3 goes with action
        // 4, as ability 0 goes with action 1.
        Ability copyMouthAbility = abilities[3];
        EvolutionAnimated copyMouth = (EvolutionAnimated)actionPool.GetAction(4);
        if (copyMouth.CanPerform(actor) && distance < 2
            && copyMouth.damage[copyMouthAbility.level].IsBetterThan(actor.stats.damage)) // copymouth
        {
            copyMouth.Init(new object[] { TargetingPart.NOT_NEEDED });
            return copyMouth;
        }

        return null;
    }

    public override IAction GetWanderingAction()
    {
        // Random.value lies in [0,1], so about one call in twenty tries the move.
        if (Random.value < 0.05f) // move around
        {
            Ability ropeRipper = actionPool.GetAbilities()[2];
            if (ropeRipper.level >= 0 && ropeRipper.cost[ropeRipper.level] <= actor.stats.sp.currentValue)
            {
                AnimatedAction ropeRipperAction = actionPool.GetAction(3);
                ropeRipperAction.Init(null);
                return ropeRipperAction;
            }
        }
        return null;
    }
}
