/*
 * Sets up and targets the wall-passing ability, which needs a mobile actor standing next to a
 * wall. OnCanPerform checks both conditions, and CreateTargetingEvent proposes a direction toward
 * a neighbouring wall. The first tile of the chosen trajectory is handed to Passwall as its
 * placement, with the turn count for the current level.
 */
using System.Collections.Generic;
using UnityEngine;

public class PasswallAnimated : AbilityAction, TargetingAction {
	private const string CLIP_NAME = "Passwall";

	public GameObject passwallEffect;
	public int[] turns;

	private TargetingPart targetingPart;

	void Start() {
		targetingPart = new TargetingPart(this, animationTrigger);
	}

	public override void Init(params object[] args) {
		action = new Passwall(passwallEffect, turns[ability.level], FindActionDuration(CLIP_NAME));
		if (args != null) {
			targetingPart.SetAction(action, (int)args[0]);
		} else {
			targetingPart.SetAction(action);
		}
	}

	protected override bool OnCanPerform(bool isPlayer, Actor actor) {
		if (!actor.status.canMove) {
			if (isPlayer) {				
				EventManager.TriggerEvent("log", new Dictionary<string, object> {
					{"message", "This ability cannot be used when you are immobilized!"}
				});
			}
			return false;
		}

		Level level = actor.game.level;
		Vector3 vPos = actor.transform.position;
		int actorX = (int)vPos.x;
		int actorY = (int)vPos.y;

		// Any SquareGrid.DIRS neighbour that is a wall is enough, and the first one found returns
		// true.
		foreach (Vector3 dir in SquareGrid.DIRS) {
			int x = (int)(actorX + dir.x);
			int y = (int)(actorY + dir.y);
			if (level.mapLayer[y, x].wall) {
				return true;
			}
		}

		// With no wall nearby only the player gets the message; every caller gets false.
		if (isPlayer) {
			EventManager.TriggerEvent("log", new Dictionary<string, object> {
					{"message", "You need to be next to a wall to use this ability."}
				});
			return false;
		}

		return false;
	}

	public Dictionary<string, object> CreateTargetingEvent(List<IAction> actions, GameResult gameResult) {
		Actor actor = action.actor;
		Level level = action.actor.game.level;
		Vector3 vPos = actor.transform.position;
		int actorX = (int)vPos.x;
		int actorY = (int)vPos.y;
		Vector3 dir = Vector3.zero;

		// The default direction is the first wall neighbour in SquareGrid.DIRS order; if none is
		// found it stays zero.
		foreach (Vector3 d in SquareGrid.DIRS) {
			int x = (int)(actorX + d.x);
			int y = (int)(actorY + d.y);
			if (level.mapLayer[y, x].wall) {
				dir = d;
				break;
			}
		}

		// A left-facing actor with a wall directly to its west is pointed at that wall instead, so
		// the suggestion follows the way it faces.
		if (!actor.facingRight && level.mapLayer[actorY, actorX - 1].wall) {
			dir = new Vector3(-1, 0, 0);
		}

		return new Dictionary<string, object> {
			{"shooter", new Vector2(actorX, actorY)},
			{"dir", dir},
			{"range", 1},
			{"mode", (int) TargetingEventArgs.Mode.DIRECTION},
			{"level", actor.game.level}
		};
	}

	public bool OnTargetSelected(Dictionary<string, object> args) {
		object trajectory = null;
		if (args != null && args.TryGetValue("trajectory", out trajectory)) { 
			targetingPart.trajectory = (Vector2[])trajectory;
			((Passwall)action).placement = targetingPart.trajectory[0];
			return true;
		}

		return false;
	}

	public void OnTargetConfirmed(List<IAction> actions, GameResult gameResult) {
		// The actor turns by the sign of the x offset from its position to the first chosen tile.
		action.actor.OnFacingDirectionChanged(targetingPart.trajectory[0].x - action.actor.transform.position.x);
		gameResult.blockingTime = action.duration;
	}

	public override ActionResult Perform(List<IAction> actions, GameResult gameResult) {
		return targetingPart.Perform(actions, gameResult);
	}

	public override string FillInTheBlanks(string description, int index) {
		return string.Format(description, turns[index]);
	}
}
