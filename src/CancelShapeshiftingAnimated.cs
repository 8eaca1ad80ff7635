/*
 * Builds a CancelShapeshifting action for the configured status effect prefab, with a fixed 0.1
 * duration.
 */
using UnityEngine;

public class CancelShapeshiftingAnimated : PseudoAnimatedAction {

    public GameObject shapeshiftedEffect;

    override public void Init( params object[] args ) {
        action = new CancelShapeshifting( StatusEffectIndex.GetIndex( shapeshiftedEffect ) );
        action.duration = 0.1f;
    }

}
