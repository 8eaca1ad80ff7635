/*
 * Feeding power: each actor in the user's field of view that has the sleep status at the given
 * index adds a fixed amount of calories and has its sleep extended; the total goes to the user's
 * Hunger. Log lines are written only when the user is visible to the player: a flavored line for
 * the player, a generic line for others, and a failure line for the player when nothing was
 * absorbed.
 */
using System.Collections.Generic;
using UnityEngine;

public class DreamFuel : Action {

    private int calories;
    private string taste;
    private string baseTaste;
    private int sleepExtension;
    private int sleepingStatusEffectIndex;

    public DreamFuel(int calories, string taste, string baseTaste, int sleepExtension, int sleepingStatusEffectIndex, float duration)
    {
        this.calories = calories;
        this.taste = taste;
        this.baseTaste = baseTaste;
        this.sleepExtension = sleepExtension;
        this.sleepingStatusEffectIndex = sleepingStatusEffectIndex;
        this.duration = duration;
    }

    public override ActionResult OnPerform()
    {
        bool visible = this.actor.visibility.playerVisible;
        bool isPlayer = this.actor.brain.IsPlayer();
        Hunger hunger = this.actor.GetComponent<Hunger>();
        //First finding out if anyone is sleeping in the aoe
        int totalCalories = 0;
        List<Actor> aoe = actor.ActorsInFov();
        foreach (Actor act in aoe)
        {
            // A null result means the actor is not asleep; a non-null effect is cast to Sleep.
            Sleep sleeping = (Sleep)act.GetComponent<ActiveEffects>().GetStatusEffect(sleepingStatusEffectIndex);
            if (sleeping != null)
            {
                // Each sleeper gives the same amount, so three sleepers at 20 calories give 60.
                totalCalories += this.calories;
                sleeping.duration += this.sleepExtension;
            }
        }

        //if there are dreams then absorb and print message accordingly
        if (totalCalories > 0)
        {
            // The user must have a Hunger component once any calories were gathered.
            hunger.ModifyCalories(totalCalories);
            if (visible)
            {
                if (isPlayer)
                {
                    EventManager.TriggerEvent("log", new Dictionary<string, object> { { "message",
                        "You feast on dreams that taste like " + this.baseTaste + " and " + this.taste + "." } });
                }
                else
                {
                    EventManager.TriggerEvent("log", new Dictionary<string, object> { { "message", "_subject _verb on dreams." },
                        { "_subject", this.actor.GetName()}, { "_verb", "feast|feasts" } });
                }
            }
        }
        else if (visible && isPlayer)
        {
            EventManager.TriggerEvent("log", new Dictionary<string, object> { { "message", "You failed to absorb any dreams." } });
        }

        return Succeed();
    }
}
