using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Gives the caster sp spirit energy, up to its maximum.
/// </summary>
public class Recharge : Action {

	private int sp;

	public Recharge(int sp, float duration) {
		this.sp = sp;
		this.duration = duration;
	}

	public override ActionResult OnPerform() {
		actor.stats.sp.Change(sp);
		if (actor.visibility.playerVisible) {
			EventManager.TriggerEvent("log", new Dictionary<string, object> {
				{"message", "_subject _verb spirit energy."},
				{"_subject", actor.GetName()},
				{"_verb", "recharge|recharges"}
			});
		}
		return Succeed();
	}
}
