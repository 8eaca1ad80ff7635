using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Fires a beam of aura straight along a row or column, range tiles long; it goes through every
/// actor on its way.
/// </summary>
public class AuraRailgunAnimated : AbilityAction, TargetingAction {
	private const string CLIP_NAME = "AuraRailgun";

	public GameObject shot;
	public Dice[] damage;
	public int[] range;

	private TargetingPart targetingPart;

	void Start() {
		targetingPart = new TargetingPart(this, animationTrigger);
	}

	public override void Init(params object[] args) {
		action = new AuraRailgun(
			shot,
			damage[ability.level],
			ability.level == Ability.MAX_LEVEL,
			FindActionDuration(CLIP_NAME));
		if (args != null) {
			targetingPart.SetAction(action, (int)args[0]);
		} else {
			targetingPart.SetAction(action);
		}
	}

	public Dictionary<string, object> CreateTargetingEvent(List<IAction> actions, GameResult gameResult) {
		Actor actor = action.actor;
		Vector3 pos = actor.transform.position;
		return new Dictionary<string, object> {
			{"shooter", new Vector2((int)pos.x, (int)pos.y)},
			{"dir", targetingPart.DirectionToClosestTarget(actor)},
			{"range", range[ability.level]},
			{"mode", (int) TargetingEventArgs.Mode.DIRECTION},
			{"level", actor.game.level},
			{"shooting", true} // the beam stops at what cannot be shot through
		};
	}

	public bool OnTargetSelected(Dictionary<string, object> args) {
		object trajectory = null;
		if (args != null && args.TryGetValue("trajectory", out trajectory)) {
			targetingPart.trajectory = (Vector2[])trajectory;
			if (targetingPart.trajectory.Length > 0) {
				((AuraRailgun)action).trajectory = targetingPart.trajectory;
				return true;
			}
		}
		return false;
	}

	public void OnTargetConfirmed(List<IAction> actions, GameResult gameResult) {
		action.actor.OnFacingDirectionChanged(targetingPart.trajectory[0].x - action.actor.transform.position.x);
		// The turn waits for the clip and the whole flight.
		gameResult.blockingTime = action.duration + AuraRailgun.FLYING_TIME * targetingPart.trajectory.Length;
	}

	public override ActionResult Perform(List<IAction> actions, GameResult gameResult) {
		return targetingPart.Perform(actions, gameResult);
	}

	public override string FillInTheBlanks(string description, int index) {
		// {0} is the range in tiles, {1} the damage.
		return string.Format(description, range[index], damage[index].AsString());
	}
}
