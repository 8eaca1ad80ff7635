/*
 * While worn, raises the wearer's maximum sp by bonusSp and its MpRegen base rate by bonusSpRegen;
 * unequipping subtracts both. The wearer needs an MpRegen component.
 */
using UnityEngine;

public class MoonOmamori : Equippable {
	public int bonusSp = 5;
	public float bonusSpRegen = 0.04f;
	
	protected override void OnEquipped(Actor actor) {
		actor.stats.sp.ChangeMax(bonusSp);
		actor.GetComponent<MpRegen>().basicRate += bonusSpRegen;
	}
	
	protected override void OnUnEquipped(Actor actor) {
		actor.stats.sp.ChangeMax(-bonusSp);
		actor.GetComponent<MpRegen>().basicRate -= bonusSpRegen;
	}
}
