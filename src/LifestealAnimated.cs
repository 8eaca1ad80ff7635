/*
 * Wraps Lifesteal in the targeting flow. The player picks an adjacent direction, the first
 * trajectory cell becomes the action's placement, and confirming turns the actor to face it and
 * blocks for the animation length. TargetingPart is built in Start and must exist before Init is
 * called.
 */
using UnityEngine;
using System.Collections.Generic;

public class LifestealAnimated : AbilityAction, TargetingAction {

	private const string CLIP_NAME = "Lifesteal";

	public Dice[] damage;
	public AudioClip sfx;

	private TargetingPart targetingPart;

	public LifestealAnimated () {}

	void Start () {
		targetingPart = new TargetingPart(this, animationTrigger);
	}

	public override void Init (params object[] args) {
		// Damage comes from the per-level table; scaling applies only at Ability.MAX_LEVEL.
		action = new Lifesteal(damage[ability.level], sfx, ability.level == Ability.MAX_LEVEL, FindActionDuration(CLIP_NAME));
		if (args != null) {
			targetingPart.SetAction(action, (int)args[0]);
		} else {
			targetingPart.SetAction(action);
		}
	}

	public Dictionary<string, object> CreateTargetingEvent (List<IAction> actions, GameResult gameResult) {
		Actor actor = action.actor;
		Vector3 v = actor.transform.position;
		// Position is truncated to whole tile coordinates for the shooter field.
		int x = (int)v.x;
		int y = (int)v.y;
		Dictionary<string, object> o = new Dictionary<string, object>();
		o.Add("shooter", new Vector2(x, y));
		o.Add("dir", targetingPart.DirectionToClosestTarget(actor));
		o.Add("range", 1);
		o.Add("mode", (int) TargetingEventArgs.Mode.DIRECTION);
		o.Add("level", actor.game.level);
		return o;
	}

	public bool OnTargetSelected (Dictionary<string, object> args) {
		object trajectory = null;
		if (args != null && args.TryGetValue("trajectory", out trajectory)) {
			targetingPart.trajectory = (Vector2[])trajectory;
			((Lifesteal)action).placement = targetingPart.trajectory[0];
			return true;
		}
		return false;
	}

	public void OnTargetConfirmed (List<IAction> actions, GameResult gameResult) {
		// The sign of the x difference sets facing: a target at x 4 seen from x 5 gives -1.
		action.actor.OnFacingDirectionChanged(targetingPart.trajectory[0].x - action.actor.transform.position.x);
		gameResult.blockingTime = action.duration;
	}

	public override ActionResult Perform (List<IAction> actions, GameResult gameResult) {
		return targetingPart.Perform(actions, gameResult);
	}

	public override string FillInTheBlanks (string description, int index) {
		return string.Format(description, damage[index].AsString());
	}

}
