using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Heals the user by a roll of the healing dice and, when it cures, also clears its negative
/// status effects.
/// </summary>
public class Medicine : Action {
	private Dice healing;
	private bool cures;

	public Medicine(Dice healing, bool cures, float duration) {
		this.healing = healing;
		this.cures = cures;
		this.duration = duration;
	}

	public override ActionResult OnPerform() {
		int restoredHP = healing.Roll();
		actor.stats.hp.Change(restoredHP);
		if (actor.visibility.playerVisible) {
			EventManager.TriggerEvent("log", new Dictionary<string, object> {
				{"message", "_subject _verb healed for _restoredHp hp."},
				{"_subject", actor.GetName()},
				{"_verb", "are|is"},
				{"_restoredHp", restoredHP.ToString()}
			});
		}
		if (cures) {
			actor.GetComponent<ActiveEffects>().RemoveStatusEffects(true);
		}
		return Succeed();
	}
}
