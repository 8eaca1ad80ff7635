/*
 * Adds bonusDamage, 2 by default, to the wearer's bonus damage while worn, and subtracts the same
 * amount on removal.
 */
using UnityEngine;

public class FireOmamori : Equippable {
	public int bonusDamage = 2;

	protected override void OnEquipped(Actor actor) {
		actor.stats.bonusDamage += bonusDamage;
	}
	
	protected override void OnUnEquipped(Actor actor) {
		actor.stats.bonusDamage -= bonusDamage;
	}
}
