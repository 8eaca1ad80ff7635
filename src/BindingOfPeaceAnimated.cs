/*
 * Builds a BindingOfPeace for the ability's current level and drives it through TargetingPart. The
 * targeting event asks for a one-step direction pick from the actor's tile, and the first tile of
 * the chosen trajectory becomes the placement. Confirmation turns the actor toward that tile and
 * blocks for the clip's length. Start must run before Init, because Init uses targetingPart.
 */
using UnityEngine;
using System.Collections.Generic;

public class BindingOfPeaceAnimated : AbilityAction, TargetingAction {
	private const string CLIP_NAME = "BindHands";
	public GameObject peaceEffect;
	public float[] chance;
	public int[] count;
	private TargetingPart targetingPart;

	private void Start() {
		targetingPart = new TargetingPart(this, animationTrigger);
	}

	public override void Init(params object[] args) {
		// chance and count need an entry for every ability level; when args is given, args[0] must
		// be an int.
		action = new BindingOfPeace(peaceEffect, chance[ability.level], count[ability.level], FindActionDuration(CLIP_NAME));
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
		// Casting truncates, so a position of (3.9, 2.0) becomes tile (3, 2).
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
			// Only trajectory[0] is used as the target; the array is kept on targetingPart so
			// OnTargetConfirmed can read it.
			targetingPart.trajectory = (Vector2[])output;
			((BindingOfPeace)action).placement = targetingPart.trajectory[0];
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

	// ********** INFO ********** //
	public override string FillInTheBlanks(string description, int index) {
		return string.Format(description, count[index]);
	}
}
