using UnityEngine;

/// <summary>
/// The bearer is asleep: it can neither move, fight nor use specials, and a hit that lands wakes it
/// up. Feeding on dreams (DreamFuel) lengthens it through duration.
/// </summary>
public class Sleep : StatusEffect {
	public GameObject paralyzedEffect, immobilizedEffect, pacifiedEffect, silencedEffect;

	public override void Apply(bool restored) {
		base.Apply(restored);
		actor.status.isAsleep = true;
		actor.status.canMove = actor.status.canMelee = actor.status.canSpecial = false;
		if (!restored) {
			LogMessage("_subject _verb asleep.", "fall|falls");
		}
	}

	/// <summary>
	/// Broadcast by the actor when it is attacked.
	/// </summary>
	public void OnDefend(Attack attack) {
		if (!cancelled && attack.toHit > attack.evasion) {
			CancelledListener();
		}
	}

	public override void UnApply(bool restored) {
		base.UnApply(restored);
		actor.status.isAsleep = false;
		ActiveEffects activeEffects = actor.GetComponent<ActiveEffects>();
		// Each ability comes back only if no other effect that blocks it is still active.
		bool paralyzed = activeEffects.UnderEffect(StatusEffectIndex.GetIndex(paralyzedEffect));
		if (!paralyzed && !activeEffects.UnderEffect(StatusEffectIndex.GetIndex(immobilizedEffect))) {
			actor.status.canMove = true;
		}
		if (!paralyzed && !activeEffects.UnderEffect(StatusEffectIndex.GetIndex(pacifiedEffect))) {
			actor.status.canMelee = true;
		}
		if (!paralyzed && !activeEffects.UnderEffect(StatusEffectIndex.GetIndex(silencedEffect))) {
			actor.status.canSpecial = true;
		}
		if (!restored) {
			LogMessage("_subject _verb up.", "wake|wakes");
		}
	}
}
