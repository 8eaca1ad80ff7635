using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of the powers that send something flying along a line at a foe in sight, as far as the
/// shooter can see (the missiles, Bakunyan, Conjure Fire).
/// </summary>
public abstract class LineTargetingAnimated : AbilityAction, TargetingAction {
	private TargetingPart targetingPart;

	/// <summary>
	/// The action of the current level.
	/// </summary>
	protected abstract Action CreateAction();

	/// <summary>
	/// Hands the chosen line to the action.
	/// </summary>
	protected abstract void Aim(Vector2[] trajectory);

	/// <summary>
	/// Seconds of flight per trajectory tile.
	/// </summary>
	protected abstract float FlyingTime { get; }

	public override void Init(params object[] args) {
		// Made here rather than in Start: a body made during a turn (a summon, a changed form) can
		// act before its Start has run.
		if (targetingPart == null) {
			targetingPart = new TargetingPart(this, animationTrigger);
		}
		action = CreateAction();
		if (args != null) {
			targetingPart.SetAction(action, (int)args[0]);
		} else {
			targetingPart.SetAction(action);
		}
	}

	public Dictionary<string, object> CreateTargetingEvent(List<IAction> actions, GameResult gameResult) {
		Actor actor = action.actor;
		Vector3 vPos = actor.transform.position;
		Vector2 shooter = new Vector2((int)vPos.x, (int)vPos.y);

		// The cursor starts on the closest foe in sight, or on the shooter when none is seen.
		List<Actor> hostiles = actor.VisibleHostiles();
		Vector2 cursor = hostiles.Count == 0 ? shooter : (Vector2)hostiles[0].transform.position;

		return new Dictionary<string, object> {
			{"shooter", shooter},
			{"los", actor.fov},
			// It flies as far as the shooter sees, the reach the brains check.
			{"range", actor.fov.size},
			{"mode", (int) TargetingEventArgs.Mode.LINE},
			{"cursor", cursor},
			{"level", actor.game.level},
			{"shooting", true} // the line stops at what cannot be shot through
		};
	}

	public bool OnTargetSelected(Dictionary<string, object> args) {
		object trajectory = null;
		if (args != null && args.TryGetValue("trajectory", out trajectory)) {
			targetingPart.trajectory = (Vector2[])trajectory;
			// An empty line (aiming at oneself) sends nothing.
			if (targetingPart.trajectory.Length > 0) {
				Aim(targetingPart.trajectory);
				return true;
			}
		}
		return false;
	}

	public void OnTargetConfirmed(List<IAction> actions, GameResult gameResult) {
		action.actor.OnFacingDirectionChanged(targetingPart.trajectory[0].x - action.actor.transform.position.x);
		// The turn waits for the clip and the whole flight.
		gameResult.blockingTime = action.duration + FlyingTime * targetingPart.trajectory.Length;
	}

	public override ActionResult Perform(List<IAction> actions, GameResult gameResult) {
		return targetingPart.Perform(actions, gameResult);
	}
}
