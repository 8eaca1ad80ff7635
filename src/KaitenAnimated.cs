using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Karakasa's spin: strikes the actors on the eight tiles around it and leaves them paralyzed.
/// </summary>
public class KaitenAnimated : AbilityAction, TargetingAction {
	private const string CLIP_NAME = "Kaiten";
	/// <summary>
	/// Status effect prefab with Paralyzed; the same one KarakasaBrain.paralyzed names.
	/// </summary>
	public GameObject paralyzedEffect;
	public Dice[] damage;
	/// <summary>
	/// Turns the paralysis lasts.
	/// </summary>
	public int[] count;

	private TargetingPart targetingPart;

	void Start() {
		targetingPart = new TargetingPart(this, animationTrigger);
	}

	public override void Init(params object[] args) {
		action = new Kaiten(paralyzedEffect, damage[ability.level], count[ability.level], FindActionDuration(CLIP_NAME));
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
		// The area mode with range 1: the eight tiles around the user.
		return new Dictionary<string, object> {
			{"shooter", new Vector2((int)position.x, (int)position.y)},
			{"los", actor.fov},
			{"range", 1},
			{"mode", (int) TargetingEventArgs.Mode.AREA},
			{"level", actor.game.level}
		};
	}

	public bool OnTargetSelected(Dictionary<string, object> args) {
		object trajectory = null;
		if (args != null && args.TryGetValue("trajectory", out trajectory)) {
			targetingPart.trajectory = (Vector2[])trajectory;
			((Kaiten)action).trajectory = targetingPart.trajectory;
			return true;
		}
		return false;
	}

	public void OnTargetConfirmed(List<IAction> actions, GameResult gameResult) {
		// The spin is centred on the user, so its facing stays.
		gameResult.blockingTime = action.duration;
	}

	public override ActionResult Perform(List<IAction> actions, GameResult gameResult) {
		return targetingPart.Perform(actions, gameResult);
	}

	// ********** INFO ********** //
	public override string FillInTheBlanks(string description, int index) {
		// {0} is the damage, {1} the turns of paralysis.
		return string.Format(description, damage[index].AsString(), count[index]);
	}
}
