/*
 * Action that gives every sleeping actor in the performer's field of view a Nightmares status
 * effect with the same damage dice and turn count. When scaling is on, it first raises the dice's
 * shift by the performer's ability scaling number.
 */
using System.Collections.Generic;
using UnityEngine;

public class NightmareField : Action {
    private GameObject nightmareEffect;
    private Dice damage;
    private int turns;
    private bool scales;

    public NightmareField( GameObject nightmareEffect, Dice damage, int turns, bool scales, float duration ) {
        this.nightmareEffect = nightmareEffect;
        this.damage = damage;
        this.turns = turns;
        this.scales = scales;
        this.duration = duration;
    }

    override public ActionResult OnPerform() {
        if ( scales ) {
            // The raised dice is stored back into the damage field, so every Nightmares effect
            // created below uses it.
            damage = new Dice( damage );
            damage.shift += actor.characterProgression.AbilityScalingNumber();
        }
        List<Actor> visibleActors = actor.ActorsInFov();
        foreach ( Actor visibleActor in visibleActors ) {
            // Each visible actor needs a Status component; awake actors are skipped.
            if ( visibleActor.GetComponent<Status>().isAsleep ) {
                Nightmares nightmare = (Nightmares)StatusEffectIndex.MakeStatusEffect( nightmareEffect );
                nightmare.Init( actor, damage, turns );
                visibleActor.GetComponent<ActiveEffects>().AddStatusEffect( nightmare );

            }
        }
        return Succeed();
    }
}
