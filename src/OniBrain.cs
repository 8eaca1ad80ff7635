/*
 * Chooses the Oni's fight turns, trying four abilities in a fixed order and returning the first
 * that qualifies: shake, impale, fire breath, then strike. Each depends on the Euclidean distance
 * to the target, and the cost-based ones also check that the ability is learned, affordable and
 * off cooldown. It returns null when none qualifies.
 */
using UnityEngine;

public class OniBrain : MonsterBrain
{
    public OniBrain() : base() {}

    public override IAction GetInFightAction(Actor target) {
        int currentSp = actor.stats.sp.currentValue;
        float distanceToTarget = Vector3.Distance(actor.transform.position, target.transform.position);

        Ability[] abilities = actionPool.GetAbilities();

        Ability shake = abilities[2];
        ShakeAnimated a_shake = (ShakeAnimated) actionPool.GetAction(3);
        // A distance below 3 covers offsets such as (1,0), (1,1), (2,0), (2,1) and (2,2), whose
        // distances are 1, 1.41, 2, 2.24 and 2.83.
        if (shake.level >= 0 && shake.cost[shake.level] <= currentSp && shake.activeCooldown == 0 && distanceToTarget < 3) {
            a_shake.Init();
            return a_shake;
        }

        Ability impale = abilities[1];
        ImpaleAnimated a_impale = (ImpaleAnimated) actionPool.GetAction(2);
        // Impale needs a target between 2 and the level's range away, with a clear movement line
        // up to that range.
        if (a_impale.CanPerform(actor) && distanceToTarget >= 2 &&
            distanceToTarget <= a_impale.range[impale.level] &&
            Brezenham.CanMakeMoveLine(actor.transform.position, target.transform.position, a_impale.range[impale.level], actor.game.level)) {
            a_impale.Init(TargetingPart.NOT_NEEDED);
            return a_impale;
        }

        Ability firebreath = abilities[0];
        BreathFireAnimated a_firebreath = (BreathFireAnimated) actionPool.GetAction(1);
        if (firebreath.level >= 0 && firebreath.cost[firebreath.level] <= currentSp &&
            firebreath.activeCooldown == 0 && distanceToTarget <= 3) {
            Vector3 directionOfTarget = target.transform.position - actor.transform.position;
            // Exact diagonals are skipped beyond adjacency. An offset of (1,1) is about 1.41 away,
            // so it passes the first test, while (2,2) is about 2.83 away with equal components
            // and is rejected. An offset of (3,0) is allowed.
            if (distanceToTarget < 2 || Mathf.Abs(directionOfTarget.x) != Mathf.Abs(directionOfTarget.y)) {
                a_firebreath.Init(TargetingPart.NOT_NEEDED);
                return a_firebreath;
            }
        }

        Ability strike = abilities[3];
        OniStrikeAnimated a_strike = (OniStrikeAnimated) actionPool.GetAction(4);
        if (strike.level >= 0 && strike.cost[strike.level] <= currentSp &&
            strike.activeCooldown == 0 && distanceToTarget == 1) {
            a_strike.Init(TargetingPart.NOT_NEEDED);
            return a_strike;
        }

        return null;
    }
}
