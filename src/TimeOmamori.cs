/*
 * Adds speedBonus, 0 unless set, to the wearer's bonus speed while worn, and subtracts it on
 * removal.
 */
using UnityEngine;

public class TimeOmamori : Equippable {
	public int speedBonus;
	
	protected override void OnEquipped(Actor actor) {
		actor.stats.bonusSpeed += speedBonus;
	}
	
	protected override void OnUnEquipped(Actor actor) {
		actor.stats.bonusSpeed -= speedBonus;
	}
}
