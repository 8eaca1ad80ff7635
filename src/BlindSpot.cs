using UnityEngine;

/// <summary>
/// Leaps to the landing tile, in the target's blind spot, and turns to face the target.
/// </summary>
public class BlindSpot : Action {
	/// <summary>
	/// The target's tile.
	/// </summary>
	public Vector2 placement;
	/// <summary>
	/// The tile behind the target, opposite its facing.
	/// </summary>
	public Vector2 landing;

	public BlindSpot(float duration) {
		this.duration = duration;
	}

	public override ActionResult OnPerform() {
		Level level = actor.game.level;
		Vector3 destination = landing;
		// Already standing there, the leap only turns the user round.
		if (actor.transform.position != destination) {
			level.DirtyUnitVisibility();
			actor.SetPosition(destination, true);
			level.RegeneratePathsAroundPoint(destination);
			if (actor.brain.IsPlayer()) {
				level.RefreshVisibility(actor.fov);
			}
		}
		actor.OnFacingDirectionChanged(placement.x - destination.x);
		return Succeed();
	}
}
