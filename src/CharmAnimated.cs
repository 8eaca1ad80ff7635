/*
 * Builds a Charm for the current ability level and drives it through TargetingPart with a one-step
 * direction pick from the actor's tile. A selection is accepted only when its first trajectory
 * tile holds an actor, which Charm relies on; confirmation turns the actor toward it and blocks
 * for the clip's length. Start must run before Init.
 */
using UnityEngine;
using System.Collections.Generic;

public class CharmAnimated : AbilityAction, TargetingAction {
	private const string CLIP_NAME = "Charm";
	public GameObject charmedEffect;
	public int[] count;
	private TargetingPart targetingPart;

	private void Start() {
		targetingPart = new TargetingPart(this, animationTrigger);
	}

	public override void Init(params object[] args) {
		// count needs an entry for every ability level.
		action = new Charm(charmedEffect, count[ability.level], FindActionDuration(CLIP_NAME));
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
		// Casting truncates, so (3.9, 2.0) becomes tile (3, 2).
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
		object trajectory = null;
		if(args != null && args.TryGetValue("trajectory", out trajectory)) {
			targetingPart.trajectory = (Vector2[])trajectory;
			Vector2 position = targetingPart.trajectory[0];
			Actor target = action.actor.game.level.ActorAt(position);
			// Tiles without an actor return false and leave placement unchanged.
			if(target != null) {
				((Charm)action).placement = position;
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
		// count at the given level fills {0} of the description.
		return string.Format(description, count[index]);
	}
}
