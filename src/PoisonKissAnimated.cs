using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Jorougumo's poisonous kiss on an adjacent actor. EnchantedThread reads damage and count too,
/// for the poison of an enchanted web.
/// </summary>
public class PoisonKissAnimated : AbilityAction, TargetingAction {
	private const string CLIP_NAME = "PoisonKiss";
	/// <summary>
	/// Status effect prefab with DamageEachTurn.
	/// </summary>
	public GameObject poisonEffect;
	/// <summary>
	/// Poison damage rolled on each of the victim's turns.
	/// </summary>
	public Dice[] damage;
	/// <summary>
	/// Turns the poison lasts.
	/// </summary>
	public int[] count;

	private TargetingPart targetingPart;

	void Start() {
		targetingPart = new TargetingPart(this, animationTrigger);
	}

	public override void Init(params object[] args) {
		action = new PoisonKiss(poisonEffect, damage[ability.level], count[ability.level], FindActionDuration(CLIP_NAME));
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
			// Refused on an empty tile, so the kiss is not wasted.
			if (targetingPart.trajectory.Length > 0 && action.actor.game.level.ActorAt(targetingPart.trajectory[0]) != null) {
				((PoisonKiss)action).placement = targetingPart.trajectory[0];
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
		// {0} is the poison damage per turn, {1} the turns it lasts.
		return string.Format(description, damage[index].AsString(), count[index]);
	}
}
