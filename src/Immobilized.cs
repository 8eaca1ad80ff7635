using UnityEngine;

/// <summary>
/// The bearer cannot move while it lasts.
/// </summary>
public class Immobilized : StatusEffect {
	public GameObject paralyzedEffect;

	public void Init(int turns) {
		Init(null, turns);
	}

	public override void Apply(bool restored) {
		base.Apply(restored);
		actor.status.canMove = false;
	}

	public override void UnApply(bool restored) {
		base.UnApply(restored);
		// Paralysis also blocks moving, so moving stays off while that effect remains.
		if (!actor.GetComponent<ActiveEffects>().UnderEffect(StatusEffectIndex.GetIndex(paralyzedEffect))) {
			actor.status.canMove = true;
		}
	}
}
