/*
 * While worn, multiplies the wearer's hunger factor by hungerFactorModifier, halving it by default
 * (1.0 becomes 0.5), and divides it back on removal. Both steps are skipped when there is no
 * Hunger component or the factor is not positive.
 */
using UnityEngine;

public class WoodOmamori : Equippable {
	public float hungerFactorModifier = 0.5f;
	
	protected override void OnEquipped(Actor actor) {
		Hunger hunger = actor.GetComponent<Hunger>();
		if (hunger != null && hunger.hungerFactor > 0) {
			hunger.hungerFactor *= hungerFactorModifier;
		}
	}
	
	protected override void OnUnEquipped(Actor actor) {
		Hunger hunger = actor.GetComponent<Hunger>();
		if (hunger != null && hunger.hungerFactor > 0) {
			hunger.hungerFactor /= hungerFactorModifier;
		}
	}
}
