/*
 * While worn, raises the wearer's to-hit bonus by Attack.MAX_TO_HIT, and lowers it by the same
 * amount on removal.
 */
using UnityEngine;

public class BoneOmamori : Equippable {
	protected override void OnEquipped(Actor actor) {
		actor.stats.bonusToHit += Attack.MAX_TO_HIT;
	}
	
	protected override void OnUnEquipped(Actor actor) {
		actor.stats.bonusToHit -= Attack.MAX_TO_HIT;
	}
}
