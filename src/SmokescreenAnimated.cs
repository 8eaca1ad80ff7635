using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Karasu-tengu's smokescreen: smoke on its own tile and on every tile in sight within radius of
/// it, for some turns.
/// </summary>
public class SmokescreenAnimated : AbilityAction, TargetingAction {
	private const string CLIP_NAME = "Smokescreen";
	/// <summary>
	/// Effect prefab with SmokeCloud; the same one KarasuTenguBrain.smokeCloudEffect names.
	/// </summary>
	public GameObject smokeCloud;
	public int[] radius;
	/// <summary>
	/// Turns the smoke lasts.
	/// </summary>
	public int[] turns;

	private TargetingPart targetingPart;

	void Start() {
		targetingPart = new TargetingPart(this, animationTrigger);
	}

	public override void Init(params object[] args) {
		action = new Smokescreen(smokeCloud, turns[ability.level], FindActionDuration(CLIP_NAME));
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
		// The area mode leaves out the user's own tile; Smokescreen adds it.
		return new Dictionary<string, object> {
			{"shooter", new Vector2((int)position.x, (int)position.y)},
			{"los", actor.fov},
			{"range", radius[ability.level]},
			{"mode", (int) TargetingEventArgs.Mode.AREA},
			{"level", actor.game.level}
		};
	}

	public bool OnTargetSelected(Dictionary<string, object> args) {
		object trajectory = null;
		if (args != null && args.TryGetValue("trajectory", out trajectory)) {
			targetingPart.trajectory = (Vector2[])trajectory;
			((Smokescreen)action).trajectory = targetingPart.trajectory;
			return true;
		}
		return false;
	}

	public void OnTargetConfirmed(List<IAction> actions, GameResult gameResult) {
		// The smoke is centred on the user, so its facing stays.
		gameResult.blockingTime = action.duration;
	}

	public override ActionResult Perform(List<IAction> actions, GameResult gameResult) {
		return targetingPart.Perform(actions, gameResult);
	}

	// ********** INFO ********** //
	public override string FillInTheBlanks(string description, int index) {
		// {0} is the radius, {1} the turns the smoke lasts.
		return string.Format(description, radius[index], turns[index]);
	}
}
