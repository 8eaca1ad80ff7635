/*
 * Builds a BindingOfStasis for the current ability level and drives it through TargetingPart with
 * a one-step direction pick from the actor's tile; the first trajectory tile becomes the
 * placement. It can also export a ready-made BindingOfStasis for a caller that supplies its own
 * position and lengthens count. Start must run before Init, which uses targetingPart.
 */
using UnityEngine;
using System.Collections.Generic;

public class BindingOfStasisAnimated : AbilityAction, TargetingAction, ActionExporter {
	private const string CLIP_NAME = "BindLegs";
	public GameObject immobilizedEffect;
	public float[] chance;
	public int[] count;
	private TargetingPart targetingPart;

	private void Start() {
		targetingPart = new TargetingPart(this, animationTrigger);
	}

	public override void Init(params object[] args) {
		action = new BindingOfStasis(immobilizedEffect, chance[ability.level], count[ability.level], FindActionDuration(CLIP_NAME));
		if(args != null) {
			targetingPart.SetAction(action, (int)args[0]);
		}
		else {
			targetingPart.SetAction(action);
		}
	}

	/// <summary>
	/// The exported action skips targeting: position becomes its placement and extension adds to
	/// the level's count, so count 3 with extension 2 gives 5; its actor is not set here.
	/// </summary>
	public Action ExportAction(Vector2 position, int extension) {
		return new BindingOfStasis(immobilizedEffect, chance[ability.level], count[ability.level] + extension, FindActionDuration(CLIP_NAME)) {
			placement = position
		};
	}

	// ********** TARGETING ********** //
	public Dictionary<string, object> CreateTargetingEvent(List<IAction> actions, GameResult gameResult) {
		Actor actor = action.actor;
		Vector3 pos = actor.transform.position;
		// Truncation maps (3.9, 2.0) to tile (3, 2).
		int x = (int)pos.x;
		int y = (int)pos.y;
		Dictionary<string, object> args = new Dictionary<string, object>();
		args.Add("shooter", new Vector2(x, y));
		args.Add("dir", targetingPart.DirectionToClosestTarget(actor));
		args.Add("range", 1);
		args.Add("mode", (int) TargetingEventArgs.Mode.DIRECTION);
		args.Add("level", actor.game.level);
		return args;
	}

	public bool OnTargetSelected(Dictionary<string, object> args) {
		object output = null;
		if(args != null && args.TryGetValue("trajectory", out output)) {
			// Only trajectory[0] is used as the target.
			targetingPart.trajectory = (Vector2[])output;
			((BindingOfStasis)action).placement = targetingPart.trajectory[0];
			return true;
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
