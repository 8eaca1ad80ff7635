/*
 * Wraps the freezing hug as a targetable ability. Init builds the action from per-level arrays,
 * CreateTargetingEvent describes a one-tile direction pick, OnTargetSelected stores the chosen
 * tile as the action's placement, and OnTargetConfirmed turns the actor and blocks for the
 * action's duration. Start must run before Init because Init uses targetingPart.
 */
using UnityEngine;
using System.Collections.Generic;

public class FreezingHugAnimated: AbilityAction, TargetingAction {
	
	const string CLIP_NAME = "FreezingHug";
	
	public GameObject freezingEffect;
	public int[] damage;
	public int[] slowdown;
	public int[] count;
	
	TargetingPart targetingPart;

	public FreezingHugAnimated() { }

	void Start() {
		targetingPart = new TargetingPart(this, animationTrigger);
	}

	public override void Init(params object[] args)
	{
		// Each array is indexed by ability level, so all three need an entry for every level.
		// Scaling is on only at the maximum level.
		action = new FreezingHug(freezingEffect, damage[ability.level], slowdown[ability.level], count[ability.level], ability.level == Ability.MAX_LEVEL, FindActionDuration(CLIP_NAME));
		// An optional first argument is cast to int and passed on to the targeting part.
		if(args != null && args.Length > 0) {
			targetingPart.SetAction(action, (int)args[0]);
		} else {
			targetingPart.SetAction(action);
		}
	}

	public Dictionary<string, object> CreateTargetingEvent(List<IAction> actions, GameResult gameResult)
	{
		Actor actor = action.actor;
		Vector3 pos = actor.transform.position;
		int x = (int)pos.x;
		int y = (int)pos.y;
		Level level = actor.game.level;

	    Dictionary<string, object> result = new Dictionary<string, object>();
		result.Add("shooter", new Vector2(x, y));
		result.Add("dir", targetingPart.DirectionToClosestTarget(actor));
		result.Add("range", 1);
		result.Add("mode", (int) TargetingEventArgs.Mode.DIRECTION);
		result.Add("level", level);
		return result;
	}

	public bool OnTargetSelected(Dictionary<string, object> args)
	{
		object trajectory = null;
		if(args != null && args.TryGetValue("trajectory", out trajectory)) {
			// Only the first trajectory tile is used as the freeze target.
			targetingPart.trajectory = (Vector2[])trajectory;
			((FreezingHug)action).placement = targetingPart.trajectory[0];
			return true;
		} else {
			return false;
		}
	}

	public void OnTargetConfirmed (List<IAction> actions, GameResult gameResult)
	{
		action.actor.OnFacingDirectionChanged(targetingPart.trajectory[0].x - action.actor.transform.position.x);
		gameResult.blockingTime = action.duration;
	}

	public override ActionResult Perform(List<IAction> actions, GameResult gameResult)
	{
		return targetingPart.Perform(actions, gameResult);
	}
	
	public override string FillInTheBlanks(string description, int index)
	{
		return string.Format(description, damage[index], -slowdown[index], count[index]);
	}
}
