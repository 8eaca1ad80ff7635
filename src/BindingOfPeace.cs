/*
 * Pacifies the actor on placement, which must be set before performing, adding a Pacified status
 * built from peaceEffect and tied to the caster for count.
 */
using UnityEngine;

public class BindingOfPeace : Action {
	public Vector2 placement;
	private GameObject peaceEffect;
	private float chance;
	private int count;

	public BindingOfPeace(GameObject peaceEffect, float chance, int count, float duration) {
		this.peaceEffect = peaceEffect;
		this.chance = chance;
		this.count = count;
		this.duration = duration;
	}

	public override ActionResult OnPerform() {
		Level level = actor.game.level;
		Actor target = level.ActorAt(placement);
		// Random.value lies in [0,1] inclusive, so a chance of 1 always passes; an empty tile or
		// failed roll still returns success.
		if(target != null && Random.value <= chance) {
			ActiveEffects effects = target.GetComponent<ActiveEffects>();
			Pacified pacified = (Pacified)StatusEffectIndex.MakeStatusEffect(peaceEffect);
			pacified.Init(actor, count);
			effects.AddStatusEffect(pacified);
		}
		return Succeed();
	}
}
