using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A terrifying screech: every actor in the caster's field of view is terrified (its to-hit
/// lowered) for a number of turns, each with its own fresh effect.
/// </summary>
public class Scream : Action {
	private GameObject terrified;
	private int toHitPenalty;
	private int turns;

	public Scream(GameObject terrified, int toHitPenalty, int turns, float duration) {
		this.terrified = terrified;
		this.toHitPenalty = toHitPenalty;
		this.turns = turns;
		this.duration = duration;
	}

	public override ActionResult OnPerform() {
		if (actor.visibility.playerVisible) {
			EventManager.TriggerEvent("log", new Dictionary<string, object> {
				{"message", "_subject _verb a terrifying screech."},
				{"_subject", actor.GetName()},
				{"_verb", "let|lets"}
			});
		}

		foreach (Actor listener in actor.ActorsInFov()) {
			Terrified fear = (Terrified)StatusEffectIndex.MakeStatusEffect(terrified);
			fear.Init(actor, toHitPenalty, turns);
			listener.GetComponent<ActiveEffects>().AddStatusEffect(fear);
		}
		return Succeed();
	}
}
