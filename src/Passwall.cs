using UnityEngine;

/// <summary>
/// Steps the caster into the wall at placement, under a PasswallEffect lasting the given turns:
/// hidden, able to move through walls and unable to attack until it steps out.
/// </summary>
public class Passwall : Action {
	public Vector2 placement;
	private GameObject passwallEffect;
	private int turns;

	public Passwall(GameObject passwallEffect, int turns, float duration) {
		this.passwallEffect = passwallEffect;
		this.turns = turns;
		this.duration = duration;
	}

	public override ActionResult OnPerform() {
		// The aim may have been turned away from the wall; only a wall can be passed into.
		if (!game.level.mapLayer[(int)placement.y, (int)placement.x].wall) {
			return Fail();
		}

		// The effect comes first: it lets the caster into walls, and once on, it sees the step into
		// the wall and takes its hidden figure along.
		PasswallEffect effect = (PasswallEffect)StatusEffectIndex.MakeStatusEffect(passwallEffect);
		effect.Init(actor, turns);
		actor.GetComponent<ActiveEffects>().AddStatusEffect(effect);

		game.level.DirtyUnitVisibility();
		actor.SetPosition(placement, true);
		game.level.RegeneratePathsAroundPoint(placement);
		if (actor.brain.IsPlayer()) {
			game.level.RefreshVisibility(actor.fov);
		}
		return Succeed();
	}
}
