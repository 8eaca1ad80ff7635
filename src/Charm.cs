/*
 * Charms the actor on placement for count, tied to the caster, unless that actor already carries
 * the charmed effect, in which case a log message names it instead. The effect index is looked up
 * once in the constructor for that check.
 */
using UnityEngine;
using System.Collections.Generic;

public class Charm : Action {
	public Vector2 placement;
	private GameObject charmedEffect;
	private int charmedEffectIndex;
	private int count;

	public Charm(GameObject charmedEffect, int count, float duration) {
		this.charmedEffect = charmedEffect;
		charmedEffectIndex = StatusEffectIndex.GetIndex(charmedEffect);
		this.count = count;
		this.duration = duration;
	}

	public override ActionResult OnPerform() {
		Level level = actor.game.level;
		// placement must hold an actor here; CharmAnimated only accepts tiles that do.
		Actor target = level.ActorAt(placement);
		ActiveEffects targetEffects = target.GetComponent<ActiveEffects>();
		if(targetEffects.UnderEffect(charmedEffectIndex)) {
			EventManager.TriggerEvent("log", new Dictionary<string, object>() {
				{ "message", "This has no effect on already charmed _subject." },
				{ "_subject", target.GetName() }
			});
		}
		else {
			Charmed charmed = (Charmed)StatusEffectIndex.MakeStatusEffect(charmedEffect);
			charmed.Init(actor, count);
			targetEffects.AddStatusEffect(charmed);
		}
		return Succeed();
	}
}
