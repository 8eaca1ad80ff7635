/*
 * Action that removes one status effect, chosen by the index given at construction, from the
 * performing actor's ActiveEffects and always succeeds.
 */
using UnityEngine;

public class CancelShapeshifting : Action {
    private int shapeshiftedEffectIndex;

    public CancelShapeshifting( int shapeshiftedEffectIndex ) {
        this.shapeshiftedEffectIndex = shapeshiftedEffectIndex;
    }

    override public ActionResult OnPerform() {
        actor.GetComponent<ActiveEffects>().RemoveStatusEffect( shapeshiftedEffectIndex );
        return Succeed();
    }
}
