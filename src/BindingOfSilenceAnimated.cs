/*
 * Builds a BindingOfSilence for the current ability level and runs it through TargetingPart as a
 * shot. The cursor starts on the first visible hostile, or on the actor when none is visible, and
 * the first tile of the chosen trajectory becomes the placement. Confirmation turns the actor
 * toward that tile and blocks for the clip's length; Start must run before Init.
 */
using UnityEngine;
using System.Collections.Generic;

public class BindingOfSilenceAnimated : AbilityAction, TargetingAction {
	private const string CLIP_NAME = "BindHead";
	public GameObject silenceEffect;
	public float[] chance;
	public int[] count;
	private TargetingPart targetingPart;

	private void Start() {
		targetingPart = new TargetingPart(this, animationTrigger);
	}

	public override void Init(params object[] args) {
		// chance and count are indexed by ability.level, so they need an entry per level.
		action = new BindingOfSilence(silenceEffect, chance[ability.level], count[ability.level], FindActionDuration(CLIP_NAME));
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
		List<Actor> hostiles = actor.VisibleHostiles();
		Vector3 cursor = hostiles.Count > 0 ? hostiles[0].transform.position : pos;
		Dictionary<string, object> args = new Dictionary<string, object>();
		args.Add("shooter", pos);
		args.Add("cursor", cursor);
		args.Add("los", actor.fov);
		args.Add("level", actor.game.level);
		args.Add("mode", (int) TargetingEventArgs.Mode.SHOT);
		return args;
	}

	public bool OnTargetSelected(Dictionary<string, object> args) {
		object output = null;
		if(args != null && args.TryGetValue("trajectory", out output)) {
			targetingPart.trajectory = (Vector2[])output;
			// An empty trajectory is refused here, so OnTargetConfirmed can rely on trajectory[0].
			if(targetingPart.trajectory.Length > 0) {
				((BindingOfSilence)action).placement = targetingPart.trajectory[0];
				return true;
			}
		}
		return false;
	}

	public void OnTargetConfirmed(List<IAction> actions, GameResult gameResult) {
		// The x offset to the target, for example 6 - 4 = 2 for a tile two to the right, is passed
		// on to set facing.
		action.actor.OnFacingDirectionChanged(targetingPart.trajectory[0].x - action.actor.transform.position.x);
		gameResult.blockingTime = action.duration;
	}

	public override ActionResult Perform(List<IAction> actions, GameResult gameResult) {
		return targetingPart.Perform(actions, gameResult);
	}

	// ********** INFO ********** //
	public override string FillInTheBlanks(string description, int index) {
		return string.Format(description, count[index]);
	}
}
