/*
 * Action that blinds every actor standing on any point of its trajectory. Each one gets its own
 * Blinded status effect, with a fresh roll of the strength dice and the fixed effect duration.
 */
using UnityEngine;

public class Illuminate : Action {
    public Vector2[] trajectory;

    GameObject blindedEffect;
    Dice effectStrength;
    int effectDuration;

    public Illuminate( GameObject blindedEffect, Dice effectStrength, int effectDuration, float duration ) {
        this.blindedEffect = blindedEffect;
        this.effectStrength = effectStrength;
        this.effectDuration = effectDuration;
        this.duration = duration;
    }

    override public ActionResult OnPerform() {
        Level level = actor.game.level;
        Actor targetActor = null;
        // trajectory must be assigned before performing, and the action succeeds even if no point
        // holds an actor.
        foreach ( Vector2 visual in trajectory ) {
            targetActor = level.ActorAt( visual );

            if ( targetActor != null ) {
                Blinded blinded = (Blinded)StatusEffectIndex.MakeStatusEffect( blindedEffect );
                blinded.Init( actor, effectStrength.Roll(), effectDuration );
                targetActor.GetComponent<ActiveEffects>().AddStatusEffect( blinded );
            }
        }
        return Succeed();
    }
}
