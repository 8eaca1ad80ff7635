/*
 * Adds bonusToEvasion, 5 by default, to the wearer's bonus evasion while worn, and removes it on
 * unequip.
 */
using UnityEngine;

public class WaterOmamori : Equippable {
	public int bonusToEvasion = 5;

	protected override void OnEquipped(Actor actor) {
		actor.stats.bonusEvasion += bonusToEvasion;
	}
	
	protected override void OnUnEquipped(Actor actor) {
		actor.stats.bonusEvasion -= bonusToEvasion;
	}
}
