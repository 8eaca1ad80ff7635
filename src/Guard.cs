using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The caster stands on guard: a protected status (TofuDefense) raises its armour for a number of
/// turns.
/// </summary>
public class Guard : Action {
	private GameObject protectedEffect;
	private int armour;
	private int turns;

	public Guard(GameObject protectedEffect, int armour, int turns, float duration) {
		this.protectedEffect = protectedEffect;
		this.armour = armour;
		this.turns = turns;
		this.duration = duration;
	}

	public override ActionResult OnPerform() {
		if (actor.visibility.playerVisible) {
			EventManager.TriggerEvent("log", new Dictionary<string, object> {
				{"message", "_subject _verb on guard."},
				{"_subject", actor.GetName()},
				{"_verb", "stand|stands"}
			});
		}

		TofuDefense guarded = (TofuDefense)StatusEffectIndex.MakeStatusEffect(protectedEffect);
		guarded.Init(armour, turns);
		actor.GetComponent<ActiveEffects>().AddStatusEffect(guarded);
		return Succeed();
	}
}
