using UnityEngine;

/// <summary>
/// Raises the bearer's speed by speedBonus while it lasts. The bonus is part of the saved stats,
/// so it is added only on a fresh apply and taken back only on a real removal.
/// </summary>
public class Hasted : StatusEffect {
	public int speedBonus;

	public override void Apply(bool restored) {
		base.Apply(restored);
		if (!restored) {
			actor.stats.bonusSpeed += speedBonus;
			LogMessage("_subject _verb faster.", "feel|feels");
		}
	}

	public override void UnApply(bool restored) {
		base.UnApply(restored);
		if (!restored) {
			actor.stats.bonusSpeed -= speedBonus;
		}
	}
}
