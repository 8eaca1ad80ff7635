using UnityEngine;

/// <summary>
/// Curses whatever actor stands on the placement tile.
/// </summary>
public class Curse : Action {

	public Vector2 placement;

	private GameObject cursedEffect;
	private int penalty;
	private int turns;
	private bool scales;

	public Curse(GameObject cursedEffect, int penalty, int turns, bool scales, float duration) {
		this.cursedEffect = cursedEffect;
		this.penalty = penalty;
		this.turns = turns;
		this.scales = scales;
		this.duration = duration;
	}

	public override ActionResult OnPerform() {
		if (scales) {
			// At max level the curse lasts longer by the scaling number.
			turns += actor.characterProgression.AbilityScalingNumber();
		}
		// The target may have moved away while the animation played; the turn is spent anyway.
		Actor target = game.level.ActorAt(placement);
		if (target != null) {
			Cursed cursed = (Cursed)StatusEffectIndex.MakeStatusEffect(cursedEffect);
			cursed.Init(actor, penalty, turns);
			target.GetComponent<ActiveEffects>().AddStatusEffect(cursed);
		}
		return Succeed();
	}
}
