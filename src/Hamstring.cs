using UnityEngine;

/// <summary>
/// A cut at the legs of whoever stands on the placement tile; a cut that does damage leaves it
/// unable to move for some turns.
/// </summary>
public class Hamstring : Action {
	public Vector2 placement;

	private GameObject immobilizedEffect;
	private Dice damage;
	private int turns;

	public Hamstring(GameObject immobilizedEffect, Dice damage, int turns, float duration) {
		this.immobilizedEffect = immobilizedEffect;
		this.damage = damage;
		this.turns = turns;
		this.duration = duration;
	}

	public override ActionResult OnPerform() {
		// OnTargetSelected only accepts tiles with an actor.
		Actor target = actor.game.level.ActorAt(placement);
		Attack attack = new Attack(damage.Roll(), actor.stats.ToHit());
		Attack.Info info = attack.Perform(this, actor, target);
		if (info.damage > 0) {
			Immobilized immobilized = (Immobilized)StatusEffectIndex.MakeStatusEffect(immobilizedEffect);
			immobilized.Init(turns);
			target.GetComponent<ActiveEffects>().AddStatusEffect(immobilized);
		}
		return Succeed();
	}
}
