using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A kiss that poisons whoever stands on the placement tile: damage each turn for count turns,
/// credited to the kisser.
/// </summary>
public class PoisonKiss : Action {
	public Vector2 placement;

	private GameObject poisonEffect;
	private Dice damage;
	private int count;

	public PoisonKiss(GameObject poisonEffect, Dice damage, int count, float duration) {
		this.poisonEffect = poisonEffect;
		this.damage = damage;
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
				{"_verb", "kiss|kisses"},
				{"_object", target.GetName()}
			});
		}
		DamageEachTurn poison = (DamageEachTurn)StatusEffectIndex.MakeStatusEffect(poisonEffect);
		poison.Init(actor, damage, count);
		target.GetComponent<ActiveEffects>().AddStatusEffect(poison);
		return Succeed();
	}
}
