/*
 * Stops movement, melee and special actions and lowers evasion; on removal each ability returns
 * only if its matching single-ability effect is absent, so overlapping effects keep their blocks.
 */
using UnityEngine;

public class Paralyzed : StatusEffect {
	public GameObject immobilizedEffect, pacifiedEffect, silencedEffect;
	public int evasionPenalty;

	public override void Apply (bool restored) {
		base.Apply (restored);
		actor.status.canMove = actor.status.canMelee = actor.status.canSpecial = false;
		// Evasion changes only when not restored, as does the removal below, so the penalty is
		// added and removed in pairs.
		if (!restored) {
			actor.stats.bonusEvasion -= evasionPenalty;
		}
	}

	public override void UnApply (bool restored) {
		base.UnApply(restored);
		ActiveEffects activeEffects = actor.GetComponent<ActiveEffects>();
		if (!activeEffects.UnderEffect(StatusEffectIndex.GetIndex(immobilizedEffect))) {
			actor.status.canMove = true;
		}
		if (!activeEffects.UnderEffect(StatusEffectIndex.GetIndex(pacifiedEffect))) {
			actor.status.canMelee = true;
		}
		if (!activeEffects.UnderEffect(StatusEffectIndex.GetIndex(silencedEffect))) {
			actor.status.canSpecial = true;
		}
		if (!restored) {
			actor.stats.bonusEvasion += evasionPenalty;
		}
	}
}
