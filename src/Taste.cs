using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A lick at whoever stands on the placement tile, which paralyzes it for count turns when the
/// chance roll succeeds.
/// </summary>
public class Taste : Action {
	public Vector2 placement;

	private GameObject paralyzedEffect;
	private float chance;
	private int count;

	public Taste(GameObject paralyzedEffect, float chance, int count, float duration) {
		this.paralyzedEffect = paralyzedEffect;
		this.chance = chance;
		this.count = count;
		this.duration = duration;
	}

	public override ActionResult OnPerform() {
		// OnTargetSelected only accepts tiles with an actor.
		Actor target = actor.game.level.ActorAt(placement);
		if (actor.visibility.playerVisible || target.visibility.playerVisible) {
			EventManager.TriggerEvent("log", new Dictionary<string, object> {
				{"message", "_subject _verb _object."},
				{"_subject", actor.GetName()},
				{"_verb", "lick|licks"},
				{"_object", target.GetName()}
			});
		}
		// As with the bindings, a chance of 1 always paralyzes.
		if (Random.value <= chance) {
			Paralyzed paralyzed = (Paralyzed)StatusEffectIndex.MakeStatusEffect(paralyzedEffect);
			paralyzed.Init(actor, count);
			target.GetComponent<ActiveEffects>().AddStatusEffect(paralyzed);
		}
		return Succeed();
	}
}
