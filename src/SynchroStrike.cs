using UnityEngine;

/// <summary>
/// The charged strike: the user appears on the landing tile beside the target and strikes it.
/// </summary>
public class SynchroStrike : Action {
	/// <summary>
	/// The target's tile.
	/// </summary>
	public Vector2 placement;
	/// <summary>
	/// A free tile beside the target.
	/// </summary>
	public Vector2 landing;

	private Dice damage;

	public SynchroStrike(Dice damage, float duration) {
		this.damage = damage;
		this.duration = duration;
	}

	public override ActionResult OnPerform() {
		Level level = actor.game.level;
		Vector3 destination = landing;
		if (actor.transform.position != destination) {
			level.DirtyUnitVisibility();
			actor.SetPosition(destination, true);
			level.RegeneratePathsAroundPoint(destination);
			if (actor.brain.IsPlayer()) {
				level.RefreshVisibility(actor.fov);
			}
		}
		actor.OnFacingDirectionChanged(placement.x - destination.x);

		// OnTargetSelected only accepts tiles with an actor.
		Actor target = level.ActorAt(placement);
		Attack attack = new Attack(damage.Roll(), actor.stats.ToHit());
		attack.Perform(this, actor, target);
		return Succeed();
	}
}
