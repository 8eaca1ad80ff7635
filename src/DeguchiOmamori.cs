/*
 * Turns the static Visibility.stairscience flag on while worn and off on removal; the flag is
 * shared, not per actor.
 */
using UnityEngine;

public class DeguchiOmamori : Equippable {
	protected override void OnEquipped(Actor actor) {
		Visibility.stairscience = true;
	}
	
	protected override void OnUnEquipped(Actor actor) {
		Visibility.stairscience = false;
	}
}
