/*
 * Blocks melee while applied; on removal melee comes back only if the paralysis effect is not also
 * active.
 */
using UnityEngine;

public class Pacified : StatusEffect {
	public GameObject paralyzedEffect;

	public override void Apply (bool restored) {
		base.Apply (restored);
		actor.status.canMelee = false;
	}

	public override void UnApply (bool restored) {
		base.UnApply (restored);
		if (!actor.GetComponent<ActiveEffects>().UnderEffect(StatusEffectIndex.GetIndex(paralyzedEffect))) {
			actor.status.canMelee = true;
		}
	}
}
