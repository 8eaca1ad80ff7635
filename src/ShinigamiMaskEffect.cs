/*
 * Prevents the actor's death while applied; removal sets canDie true regardless of other effects.
 */
using UnityEngine;

public class ShinigamiMaskEffect : StatusEffect {

	public override void Apply (bool restored) {
		base.Apply (restored);
		actor.status.canDie = false;
	}

	public override void UnApply (bool restored) {
		base.UnApply (restored);
		actor.status.canDie = true;
	}
}
