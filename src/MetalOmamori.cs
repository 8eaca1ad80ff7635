/*
 * Adds bonusToArmour, 2 by default, to the wearer's armour bonus while worn, and removes it on
 * unequip.
 */
using UnityEngine;

public class MetalOmamori : Equippable {
	public int bonusToArmour = 2;

	protected override void OnEquipped(Actor actor) {
		actor.stats.bonusArmour += bonusToArmour;
	}
	
	protected override void OnUnEquipped(Actor actor) {
		actor.stats.bonusArmour -= bonusToArmour;
	}
}
