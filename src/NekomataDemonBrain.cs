/*
 * The demon-form fight hook uses only Bakunyan: learned, affordable, at a distance of at least 2
 * and with a shooting line within the FOV size, otherwise null. Since a diagonal neighbour is
 * about 1.414 away, every adjacent target is excluded.
 */
using UnityEngine;

public class NekomataDemonBrain : MonsterBrain
{
    public NekomataDemonBrain() : base() {}

    public override IAction GetInFightAction(Actor target) {
        int currentSp = actor.stats.sp.currentValue;
        float distanceToTarget = Vector3.Distance(actor.transform.position, target.transform.position);

        Ability[] abilities = actionPool.GetAbilities();

        Ability bakunyan = abilities[0];
        BakunyanAnimated a_bakunyan = (BakunyanAnimated) actionPool.GetAction(1);
        if (bakunyan.level >= 0 && bakunyan.cost[bakunyan.level] <= currentSp &&
            distanceToTarget >= 2 &&
            Brezenham.CanMakeShootingLine(actor.transform.position, target.transform.position, actor.fov.size, actor.game.level)) {
            a_bakunyan.Init(TargetingPart.NOT_NEEDED);
            return a_bakunyan;
        }

        return null;
    }
}
