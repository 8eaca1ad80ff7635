/*
 * Immobilizes the actor on placement, set before performing: when one is there and Random.value is
 * at or below chance, an Immobilized status from immobilizedEffect lasting count is added. Unlike
 * the other bindings, the status is not given the caster.
 */
using UnityEngine;

public class BindingOfStasis : Action {
	public Vector2 placement;
	private GameObject immobilizedEffect;
	private float chance;
	private int count;

	public BindingOfStasis(GameObject immobilizedEffect, float chance, int count, float duration) {
		this.immobilizedEffect = immobilizedEffect;
		this.chance = chance;
		this.count = count;
		this.duration = duration;
	}

	public override ActionResult OnPerform() {
		Level level = actor.game.level;
		Actor target = level.ActorAt(placement);
		if(target != null && Random.value <= chance) {
			Immobilized immobilized = (Immobilized)StatusEffectIndex.MakeStatusEffect(immobilizedEffect);
			immobilized.Init(count);
			target.GetComponent<ActiveEffects>().AddStatusEffect(immobilized);
		}
		return Succeed();
	}
}
