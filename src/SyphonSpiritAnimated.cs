using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Drains spirit energy from an adjacent actor into the caster.
/// </summary>
public class SyphonSpiritAnimated : AbilityAction, TargetingAction {
	private const string CLIP_NAME = "SyphonSpirit";

	public int[] amount;

	private TargetingPart targetingPart;

	void Start() {
		targetingPart = new TargetingPart(this, animationTrigger);
	}

	public override void Init(params object[] args) {
		action = new SyphonSpirit(amount[ability.level], FindActionDuration(CLIP_NAME));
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
			// Range 1 keeps the aim on an adjacent tile, towards the closest foe.
			{"dir", targetingPart.DirectionToClosestTarget(actor)},
			{"range", 1},
			{"mode", 1},
			{"level", actor.game.level}
		};
	}

	public bool OnTargetSelected(Dictionary<string, object> args) {
		object trajectory = null;
		if (args != null && args.TryGetValue("trajectory", out trajectory)) {
			targetingPart.trajectory = (Vector2[])trajectory;
			// Only a tile with an actor on it can be drained.
			if (targetingPart.trajectory.Length > 0 && action.actor.game.level.ActorAt(targetingPart.trajectory[0]) != null) {
				((SyphonSpirit)action).placement = targetingPart.trajectory[0];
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

	public override string FillInTheBlanks(string description, int index) {
		// {0} is the most spirit energy taken.
		return string.Format(description, amount[index]);
	}
}
