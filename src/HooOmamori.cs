/*
 * Adds a HooDeath component to the wearer while worn, and destroys the wearer's HooDeath component
 * on removal.
 */
using UnityEngine;

public class HooOmamori : Equippable {
	protected override void OnEquipped(Actor actor) {
		actor.gameObject.AddComponent<HooDeath>();
	}
	
	protected override void OnUnEquipped(Actor actor) {
		Destroy(actor.GetComponent<HooDeath>());
	}
}
