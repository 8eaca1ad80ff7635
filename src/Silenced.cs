using UnityEngine;

/// <summary>
/// The bearer cannot use special abilities while it lasts.
/// </summary>
public class Silenced : StatusEffect {
	public GameObject paralyzedEffect;

	public override void Apply(bool restored) {
		base.Apply(restored);
		actor.status.canSpecial = false;
	}

	public override void UnApply(bool restored) {
		base.UnApply(restored);
		// Paralysis also blocks specials, so they stay off while that effect remains.
		if (!actor.GetComponent<ActiveEffects>().UnderEffect(StatusEffectIndex.GetIndex(paralyzedEffect))) {
			actor.status.canSpecial = true;
		}
	}
}
