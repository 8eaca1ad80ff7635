using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Gives form to an echo of ki (a Hibiki) on an adjacent tile, preferably between the caster and
/// the closest foe. The echo lives a few turns and hurts whoever destroys it, bar the caster.
/// </summary>
public class KiEchoAnimated : AbilityAction, TargetingAction {
	private const string CLIP_NAME = "KiEcho";

	private static readonly Vector2[] DIRECTIONS = {
		new Vector2(1, 0), new Vector2(0, 1), new Vector2(-1, 0), new Vector2(0, -1)
	};

	/// <summary>
	/// The Hibiki yokai prefab.
	/// </summary>
	public GameObject hibiki;
	public int[] damage;
	public int[] lifetime;

	private TargetingPart targetingPart;

	void Start() {
		targetingPart = new TargetingPart(this, animationTrigger);
	}

	public override void Init(params object[] args) {
		action = new KiEcho(hibiki, damage[ability.level], lifetime[ability.level], FindActionDuration(CLIP_NAME));
		if (args != null) {
			targetingPart.SetAction(action, (int)args[0]);
		} else {
			targetingPart.SetAction(action);
		}
	}

	public Dictionary<string, object> CreateTargetingEvent(List<IAction> actions, GameResult gameResult) {
		Actor actor = action.actor;
		Vector3 pos = actor.transform.position;
		return new Dictionary<string, object> {
			{"shooter", new Vector2((int)pos.x, (int)pos.y)},
			{"dir", EchoDirection(actor)},
			// Range 1 keeps the echo on an adjacent tile.
			{"range", 1},
			{"mode", (int) TargetingEventArgs.Mode.DIRECTION},
			{"level", actor.game.level}
		};
	}

	public bool OnTargetSelected(Dictionary<string, object> args) {
		object trajectory = null;
		if (args != null && args.TryGetValue("trajectory", out trajectory)) {
			targetingPart.trajectory = (Vector2[])trajectory;
			if (targetingPart.trajectory.Length > 0 && CanHoldEcho(action.actor.game.level, targetingPart.trajectory[0])) {
				((KiEcho)action).placement = targetingPart.trajectory[0];
				return true;
			}
			if (action.actor.brain.IsPlayer()) {
				EventManager.TriggerEvent("log", new Dictionary<string, object> {
					{"message", "There is no room for an echo there."}
				});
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

	/// <summary>
	/// Needs a free tile next to the caster.
	/// </summary>
	protected override bool OnCanPerform(bool isPlayer, Actor actor) {
		Vector3 pos = actor.transform.position;
		foreach (Vector2 dir in DIRECTIONS) {
			if (CanHoldEcho(actor.game.level, pos + (Vector3)dir)) {
				return true;
			}
		}
		if (isPlayer) {
			EventManager.TriggerEvent("log", new Dictionary<string, object> {
				{"message", "There is no room for an echo."}
			});
		}
		return false;
	}

	public override string FillInTheBlanks(string description, int index) {
		// {0} is the echo's lifetime in turns, {1} the damage done to whoever destroys it.
		return string.Format(description, lifetime[index], damage[index]);
	}

	/// <summary>
	/// Of the free tiles next to the caster, the one nearest the closest foe; the way to the closest
	/// foe when none is free.
	/// </summary>
	private Vector2 EchoDirection(Actor actor) {
		Vector3 pos = actor.transform.position;
		List<Actor> hostiles = actor.VisibleHostiles();
		Vector2 best = targetingPart.DirectionToClosestTarget(actor);
		float bestDistance = float.MaxValue;
		foreach (Vector2 dir in DIRECTIONS) {
			Vector3 tile = pos + (Vector3)dir;
			if (!CanHoldEcho(actor.game.level, tile)) {
				continue;
			}
			float distance = hostiles.Count == 0 ? 0f : Vector3.Distance(tile, hostiles[0].transform.position);
			if (distance < bestDistance) {
				best = dir;
				bestDistance = distance;
			}
		}
		return best;
	}

	/// <summary>
	/// A walkable tile on the map with nobody on it.
	/// </summary>
	private static bool CanHoldEcho(Level level, Vector3 tile) {
		int x = (int)tile.x;
		int y = (int)tile.y;
		if (x < 0 || y < 0 || x >= level.width || y >= level.height || level.mapLayer[y, x] == null) {
			return false;
		}
		return level.mapLayer[y, x].traversable && level.ActorAt(tile) == null;
	}
}
