using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Kamaitachi's cut at the legs of an adjacent actor.
/// </summary>
public class HamstringAnimated : AbilityAction, TargetingAction {
	private const string CLIP_NAME = "Hamstring";
	/// <summary>
	/// Status effect prefab with Immobilized.
	/// </summary>
	public GameObject immobilizedEffect;
	public Dice[] damage;
	/// <summary>
	/// Turns the victim cannot move.
	/// </summary>
	public int[] turns;

	private TargetingPart targetingPart;

	void Start() {
		targetingPart = new TargetingPart(this, animationTrigger);
	}

	public override void Init(params object[] args) {
		action = new Hamstring(immobilizedEffect, damage[ability.level], turns[ability.level], FindActionDuration(CLIP_NAME));
		if (args != null) {
			targetingPart.SetAction(action, (int)args[0]);
		} else {
			targetingPart.SetAction(action);
		}
	}

	// ********** TARGETING ********** //
	public Dictionary<string, object> CreateTargetingEvent(List<IAction> actions, GameResult gameResult) {
		Actor actor = action.actor;
		Vector3 position = actor.transform.position;
		return new Dictionary<string, object> {
			{"shooter", new Vector2((int)position.x, (int)position.y)},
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
			// Refused on an empty tile, so the cut is not wasted.
			if (targetingPart.trajectory.Length > 0 && action.actor.game.level.ActorAt(targetingPart.trajectory[0]) != null) {
				((Hamstring)action).placement = targetingPart.trajectory[0];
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

	// ********** INFO ********** //
	public override string FillInTheBlanks(string description, int index) {
		// {0} is the damage, {1} the turns the victim cannot move.
		return string.Format(description, damage[index].AsString(), turns[index]);
	}
}
