/*
 * While worn, raises the wearer's maximum hp by bonusHp and, only if its HpRegen base rate is
 * positive, raises that rate by bonusHpRegen; removal reverses both. The wearer needs an HpRegen
 * component.
 */
using UnityEngine;

public class SunOmamori : Equippable {
	public int bonusHp = 5;
	public float bonusHpRegen = 0.04f;

	protected override void OnEquipped(Actor actor) {
		actor.stats.hp.ChangeMax(bonusHp);
		HpRegen hpRegen = actor.GetComponent<HpRegen>();
		// A base rate of zero or less gets no bonus; for example, a rate of 0 stays 0.
		if (hpRegen.basicRate > 0) {
			hpRegen.basicRate += bonusHpRegen;
		}
	}
	
	protected override void OnUnEquipped(Actor actor) {
		actor.stats.hp.ChangeMax(-bonusHp);
		HpRegen hpRegen = actor.GetComponent<HpRegen>();
		if (hpRegen.basicRate > 0) {
			hpRegen.basicRate -= bonusHpRegen;
		}
	}
}
