/*
 * Builds an UltimateBinding for the current ability level and drives it through TargetingPart with
 * an area pick around the actor, sized by effectRadius for that level and given the actor's field
 * of view. The whole selected trajectory is handed to the action, and confirmation only sets the
 * blocking time, leaving the actor's facing unchanged. Start must run before Init.
 */
using UnityEngine;
using System.Collections.Generic;

public class UltimateBindingAnimated : AbilityAction, TargetingAction {
	private const string CLIP_NAME = "MassBinding";
	public GameObject pacifiedEffect;
	public GameObject silencedEffect;
	public int[] effectRadius;
	public int[] count;
	private TargetingPart targetingPart;

	private void Start() {
		targetingPart = new TargetingPart(this, animationTrigger);
	}

	public override void Init(params object[] args) {
		action = new UltimateBinding(pacifiedEffect, silencedEffect, count[ability.level], FindActionDuration(CLIP_NAME));
		if(args != null) {
			targetingPart.SetAction(action, (int)args[0]);
		}
		else {
			targetingPart.SetAction(action);
		}
	}

	// ********** TARGETING ********** //
	public Dictionary<string, object> CreateTargetingEvent(List<IAction> actions, GameResult gameResult) {
		Actor actor = action.actor;
		Vector3 pos = actor.transform.position;
		Dictionary<string, object> args = new Dictionary<string, object>();
		// Unlike the single-target bindings, the position is passed on without truncating to a
		// tile.
		args.Add("shooter", new Vector2(pos.x, pos.y));
		args.Add("los", action.actor.fov);
		args.Add("range", effectRadius[ability.level]);
		args.Add("mode", (int) TargetingEventArgs.Mode.AREA);
		args.Add("level", actor.game.level);
		args.Add("reflective", false);
		return args;
	}

	public bool OnTargetSelected(Dictionary<string, object> args) {
		object output = null;
		if(args != null && args.TryGetValue("trajectory", out output)) {
			targetingPart.trajectory = (Vector2[])output;
			((UltimateBinding)action).trajectory = targetingPart.trajectory;
			return true;
		}
		return false;
	}

	public void OnTargetConfirmed(List<IAction> actions, GameResult gameResult) {
		gameResult.blockingTime = action.duration;
	}

	public override ActionResult Perform(List<IAction> actions, GameResult gameResult) {
		return targetingPart.Perform(actions, gameResult);
	}

	// ********** INFO ********** //
	public override string FillInTheBlanks(string description, int index) {
		// count fills {0} and effectRadius fills {1}.
		return string.Format(description, count[index], effectRadius[index]);
	}
}
