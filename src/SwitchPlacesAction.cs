/*
 * Swaps two actors' tiles through the level, then records for each the tile it left and sends each
 * its own OnPositionChanged with that tile.
 */
using UnityEngine;

/// <summary>
/// Two allies swap tiles when one walks into the other.
/// </summary>
public class SwitchPlacesAction : Action {
	private Actor other;

	public SwitchPlacesAction(Actor actor, Actor other) {
		this.actor = actor;
		this.other = other;
	}

	public override ActionResult OnPerform() {
		Vector3 from = actor.transform.position;
		Vector3 to = other.transform.position;
		// Both actors move, so unit visibility is marked stale.
		game.level.DirtyUnitVisibility();
		game.level.SwitchActors(actor, other);
		actor.previousPosition = from;
		other.previousPosition = to;
		actor.SendMessage("OnPositionChanged", from, SendMessageOptions.DontRequireReceiver);
		other.SendMessage("OnPositionChanged", to, SendMessageOptions.DontRequireReceiver);
		return Succeed();
	}
}
