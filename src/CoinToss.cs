/*
 * Resolves a coin toss on the actor standing at position. With even odds the rolled dice amount is
 * passed to that actor's hp through Change; otherwise it is dealt as damage from the acting
 * character. The verdict is then logged.
 */
using System.Collections.Generic;
using UnityEngine;

public class CoinToss : Action
{
    public Vector2 position;
    Dice effect;
    bool scales;

    public CoinToss(Dice effect, bool scales, float duration)
    {
        this.effect = effect;
        this.scales = scales;
        this.duration = duration;
    }

    public override ActionResult OnPerform()
    {
        if (scales)
        {
            // The scaling bonus goes onto a new Dice built from effect, not onto the object that
            // was passed in.
            effect = new Dice(effect);
            effect.shift += actor.characterProgression.AbilityScalingNumber();
        }

        // position is expected to hold an actor; CoinTossAnimated.OnTargetSelected sets it only
        // after ActorAt returns non-null.
        var target = game.level.ActorAt(position);

        string deemed;
        if (Random.value < 0.5)
        {
            target.stats.hp.Change(effect.Roll());
            deemed = "worthy";
        }
        else
        {
            target.TakeDamage(this, actor, effect.Roll(), Attack.DamageType.Other);
            deemed = "unworthy";
        }

        EventManager.TriggerEvent("log", new Dictionary<string, object>
        {
            { "message", "_subject _verb deemed " + deemed + "." },
            { "_subject", target.GetName() },
            { "_verb", "are|is" }
        });
        return Succeed();
    }
}
