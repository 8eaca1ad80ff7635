/*
 * Adds half to the wearer's chance to resist negative effects while worn, and takes the same half
 * back when it is removed.
 */
using UnityEngine;

public class AllPurposeOmamori : Equippable {
	protected override void OnEquipped(Actor actor) {
		actor.GetComponent<ActiveEffects>().chanceToResistNegativeEffects += .5f;
	}
	
	protected override void OnUnEquipped(Actor actor) {
		actor.GetComponent<ActiveEffects>().chanceToResistNegativeEffects -= .5f;
	}
}
