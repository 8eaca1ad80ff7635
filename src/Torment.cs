/*
 * Inflicts Bleeding on each actor returned by ActorsInFov. Each one gets its own status effect
 * made from the bleeding prefab, with the caster as its source and with per-turn and per-movement
 * hit point losses.
 */
using UnityEngine;

public class Torment : Action
{
    GameObject bleeding;
    int hpLossOnTurn;
    int hpLossOnMovement;
    int turns;
    bool scales;

    public Torment(GameObject bleeding, int hpLossOnTurn, int hpLossOnMovement, int turns, bool scales, float duration)
    {
        this.bleeding = bleeding;
        this.hpLossOnTurn = hpLossOnTurn;
        this.hpLossOnMovement = hpLossOnMovement;
        this.turns = turns;
        this.scales = scales;
        this.duration = duration;
    }

    public override ActionResult OnPerform()
    {
        if (scales)
        {
            // The bonus is added to the turns field itself, so each further perform of the same
            // instance adds it again.
            turns += actor.characterProgression.AbilityScalingNumber();
        }

        var affectedActors = actor.ActorsInFov();
        foreach (var a in affectedActors)
        {
            var statusEffect = (Bleeding) StatusEffectIndex.MakeStatusEffect(bleeding);
            statusEffect.Init(actor, hpLossOnTurn, hpLossOnMovement, turns);
            a.GetComponent<ActiveEffects>().AddStatusEffect(statusEffect);
        }
        return Succeed();
    }
}
