/*
 * While worn, makes the wearer immune to ground effects and spider webs. On removal, both flags
 * return to what a freshly made yokai of the same index has: a template is built with
 * YokaiIndex.MakeYokai, its flags are copied, and it is destroyed.
 */
using UnityEngine;

public class SoulOmamori : Equippable {
	protected override void OnEquipped(Actor actor) {
		actor.status.isImmuneToGroundEffects = true;
		actor.status.isImmuneToSpiderWeb = true;
	}
	
	protected override void OnUnEquipped(Actor actor) {
		Actor template = YokaiIndex.MakeYokai(actor.yokaiIndex);
		actor.status.isImmuneToGroundEffects = template.status.isImmuneToGroundEffects;
		actor.status.isImmuneToSpiderWeb = template.status.isImmuneToSpiderWeb;
		Destroy(template.gameObject);
	}
}
