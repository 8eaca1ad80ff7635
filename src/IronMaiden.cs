/*
 * Applies an IronMaiden status effect to the acting character itself. The effect is made from the
 * stored prefab, initialised with the damage fraction and turn count, and added to the actor's
 * ActiveEffects.
 */
using UnityEngine;

public class IronMaiden : Action
{
    GameObject ironMaidenEffect;
    float damagePart;
    int turns;

    public IronMaiden(GameObject ironMaidenEffect, float damagePart, int turns, float duration)
    {
        this.ironMaidenEffect = ironMaidenEffect;
        this.damagePart = damagePart;
        this.turns = turns;
        this.duration = duration;
    }

    public override ActionResult OnPerform()
    {
        var statusEffect = (IronMaidenEffect) StatusEffectIndex.MakeStatusEffect(ironMaidenEffect);
        statusEffect.Init(damagePart, turns);
        actor.GetComponent<ActiveEffects>().AddStatusEffect(statusEffect);
        return Succeed();
    }
}
