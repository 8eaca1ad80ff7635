using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of the powers used on an actor beside the user (Hamstring, Lingchi, Poison Kiss, Syphon Spirit, Taste):
/// the aim starts towards the closest foe, reaches one tile, and is refused on an empty tile so
/// that the power is not wasted.
/// </summary>
public abstract class AdjacentTargetingAnimated : AbilityAction, TargetingAction {
	private TargetingPart targetingPart;

	/// <summary>
	/// The action of the current level.
	/// </summary>
	protected abstract Action CreateAction();

	/// <summary>
	/// Hands the chosen tile to the action.
	/// </summary>
	protected abstract void Aim(Vector2 placement);

	void Start() {
		targetingPart = new TargetingPart(this, animationTrigger);
	}

	public override void Init(params object[] args) {
		action = CreateAction();
		if (args != null) {
			targetingPart.SetAction(action, (int)args[0]);
		} else {
			targetingPart.SetAction(action);
		}
	}

	public Dictionary<string, object> CreateTargetingEvent(List<IAction> actions, GameResult gameResult) {
		Actor actor = action.actor;
		Vector3 position = actor.transform.position;
		return new Dictionary<string, object> {
			{"shooter", new Vector2((int)position.x, (int)position.y)},
			{"dir", targetingPart.DirectionToClosestTarget(actor)},
			{"range", 1},
			{"mode", (int) TargetingEventArgs.Mode.DIRECTION},
			{"level", actor.game.level}
		};
	}

	public bool OnTargetSelected(Dictionary<string, object> args) {
		object trajectory = null;
		if (args != null && args.TryGetValue("trajectory", out trajectory)) {
			targetingPart.trajectory = (Vector2[])trajectory;
			if (targetingPart.trajectory.Length > 0 && action.actor.game.level.ActorAt(targetingPart.trajectory[0]) != null) {
				Aim(targetingPart.trajectory[0]);
				return true;
			}
		}
		return false;
	}

	public void OnTargetConfirmed(List<IAction> actions, GameResult gameResult) {
		action.actor.OnFacingDirectionChanged(targetingPart.trajectory[0].x - action.actor.transform.position.x);
		gameResult.blockingTime = action.duration;
	}

	public override ActionResult Perform(List<IAction> actions, GameResult gameResult) {
		return targetingPart.Perform(actions, gameResult);
	}
}
