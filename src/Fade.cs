/*
 * Makes the user invisible: it creates the Invisible status from the given prefab, initializes it
 * with the damage multiplier, evasion bonus and turn count, and adds it to the user's active
 * effects.
 */
using UnityEngine;

public class Fade : Action {

    private GameObject invisible;
    private int turns;
    private int damageMultiplier;
    private int evasionBonus;

    public Fade(GameObject invisible, int turns, int damageMultiplier, int evasionBonus, float duration)
    {
        this.invisible = invisible;
        this.turns = turns;
        this.damageMultiplier = damageMultiplier;
        this.evasionBonus = evasionBonus;
        this.duration = duration;
    }

    public override ActionResult OnPerform()
    {
        Invisible inviCloak = (Invisible)StatusEffectIndex.MakeStatusEffect(this.invisible);
        inviCloak.Init(this.damageMultiplier, this.evasionBonus, this.turns);
        this.actor.GetComponent<ActiveEffects>().AddStatusEffect(inviCloak);
        return Succeed();
    }
}
