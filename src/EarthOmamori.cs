/*
 * Turns the static Visibility.omniscience flag on while worn and off on removal; the flag is
 * shared, not per actor.
 */
using UnityEngine;

public class EarthOmamori : Equippable {
	protected override void OnEquipped(Actor actor) {
		Visibility.omniscience = true;
	}
	
	protected override void OnUnEquipped(Actor actor) {
		Visibility.omniscience = false;
	}
}
