using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The targeting half of a power that needs a target (its owner, a TargetingAction). Perform runs
/// the round trip: the owner's request, a trajectory (chosen by the player in the Targeting
/// drawer, or worked out from the request), OnTargetSelected, OnTargetConfirmed, then what
/// AbilityAction and AnimatedAction do (cost and charging checks, the animation, the effect).
/// Brains also make one with no owner for its look-ups.
/// </summary>
public class TargetingPart {
	/// <summary>
	/// Init argument of powers used without the drawer (monsters, their finished charges): the target
	/// follows from the request.
	/// </summary>
	public const int NOT_NEEDED = -1;

	/// <summary>
	/// Dictionary event carrying the request to the Targeting drawer on screen.
	/// </summary>
	public const string TARGETING_EVENT = "targeting";
	/// <summary>
	/// Key of the request under which the drawer finds this part, to answer it.
	/// </summary>
	public const string PART_KEY = "targeting part";

	private enum State { IDLE, AIMING, SELECTED, CANCELLED }

	/// <summary>
	/// The chosen tiles; the powers read the target from trajectory[0].
	/// </summary>
	public Vector2[] trajectory;

	private AbilityAction owner;
	private TargetingAction targetingAction;
	private string animationTrigger;
	private Charging charging;

	private Action action;
	private bool askPlayer;
	private State state;

	public TargetingPart(AbilityAction owner, string animationTrigger) {
		this.owner = owner;
		this.targetingAction = owner as TargetingAction;
		this.animationTrigger = animationTrigger;
		if (owner != null) {
			this.charging = owner.GetComponent<Charging>();
		}
	}

	/// <summary>
	/// A fresh use by the player: the target is chosen in the drawer.
	/// </summary>
	public void SetAction(Action action) {
		this.action = action;
		this.askPlayer = true;
		this.state = State.IDLE;
	}

	/// <summary>
	/// A fresh use whose target follows from the request; index is NOT_NEEDED.
	/// </summary>
	public void SetAction(Action action, int index) {
		this.action = action;
		this.askPlayer = false;
		this.state = State.IDLE;
	}

	/// <summary>
	/// Called by the turn loop. When the player aims, the first call sends the request to the
	/// drawer and holds the loop (NOT_DONE with an infinite block) until the drawer answers
	/// through Select or Cancel, which resume it; the loop then calls again to finish or fail.
	/// </summary>
	public ActionResult Perform(List<IAction> actions, GameResult gameResult) {
		Actor actor = action.actor;
		switch (state) {
			case State.AIMING:
				gameResult.infiniteBlock = true;
				return ActionResult.NOT_DONE;
			case State.CANCELLED:
				state = State.IDLE;
				return action.Fail();
			case State.SELECTED:
				state = State.IDLE;
				return Confirm(actions, gameResult);
		}

		// The checks of AbilityAction.Perform come first, so nothing is aimed that cannot be paid
		// for, and a charging turn asks for no target: the charged use will.
		if (!owner.CanPerform(actor)) {
			if (charging != null) {
				charging.ResetReady();
			}
			return action.Fail();
		}
		if (charging != null) {
			if (charging.IsReady()) {
				charging.StopCharging(actor);
			} else {
				charging.StartCharging(actor, owner.actionIndex);
				return action.Succeed();
			}
		}

		Dictionary<string, object> request = targetingAction.CreateTargetingEvent(actions, gameResult);

		// The drawer serves the player only.
		if (!askPlayer || !actor.brain.IsPlayer()) {
			if (!Select(TargetMode.Make(request, null).GetTrajectory())) {
				return action.Fail();
			}
			return Confirm(actions, gameResult);
		}

		state = State.AIMING;
		request[PART_KEY] = this;
		// Set on the result in hand: Game's "pause" listener reaches the result only once the
		// first step of the game has returned.
		gameResult.infiniteBlock = true;
		EventManager.TriggerEvent(TARGETING_EVENT, request);
		return ActionResult.NOT_DONE;
	}

	/// <summary>
	/// The drawer's answer: the player's trajectory. False when the power refuses it; the player
	/// then aims on.
	/// </summary>
	public bool Select(Vector2[] chosen) {
		bool accepted = targetingAction.OnTargetSelected(new Dictionary<string, object> { { "trajectory", chosen } });
		if (accepted && state == State.AIMING) {
			state = State.SELECTED;
			Resume();
		}
		return accepted;
	}

	/// <summary>
	/// The drawer's answer when the player gives up: the use fails and costs nothing.
	/// </summary>
	public void Cancel() {
		if (state == State.AIMING) {
			state = State.CANCELLED;
			Resume();
		}
	}

	private void Resume() {
		EventManager.TriggerEvent("resume", new Dictionary<string, object>());
	}

	/// <summary>
	/// What AnimatedAction.Perform does, less the blocking time, which OnTargetConfirmed sets.
	/// </summary>
	private ActionResult Confirm(List<IAction> actions, GameResult gameResult) {
		Actor actor = action.actor;
		targetingAction.OnTargetConfirmed(actions, gameResult);
		if (actor.visibility.inFov) {
			actor.SaveAction(owner, animationTrigger);
		} else {
			// Off screen there is nothing to wait for.
			gameResult.blockingTime = 0f;
			owner.OnDelayedPerform();
		}
		return action.Succeed();
	}

	// ********** LOOK-UPS ********** //

	/// <summary>
	/// One of the four directions, towards the nearest hostile in sight (along x when both axes
	/// are as far); the facing side when none is seen.
	/// </summary>
	public Vector2 DirectionToClosestTarget(Actor actor) {
		List<Actor> hostiles = actor.VisibleHostiles();
		if (hostiles.Count == 0) {
			return new Vector2(actor.facingRight ? 1 : -1, 0);
		}
		return Towards(actor.transform.position, hostiles[0].transform.position);
	}

	/// <summary>
	/// The direction towards the nearest pile in sight holding that item, zero when there is none.
	/// </summary>
	public Vector3 InDirectionOfAnItem(Actor actor, int itemIndex) {
		Vector3 position = actor.transform.position;
		Vector3 nearest = position;
		foreach (Pile pile in actor.ItemsInFov()) {
			Vector3 tile = new Vector3(pile.x, pile.y, 0);
			if (tile != position && pile.Contains(itemIndex) && Nearer(position, tile, nearest)) {
				nearest = tile;
			}
		}
		return nearest == position ? Vector3.zero : (Vector3)Towards(position, nearest);
	}

	/// <summary>
	/// The direction towards the nearest tile in sight holding that effect, zero when there is
	/// none.
	/// </summary>
	public Vector3 InDirectionOfAnEffect(Actor actor, int effectIndex) {
		Vector3 position = actor.transform.position;
		Vector3 nearest = position;
		foreach (EffectPile pile in actor.game.level.GetEffects()) {
			Vector3 tile = new Vector3(pile.x, pile.y, 0);
			if (tile != position && actor.fov.InFov(tile) && pile.Contains(effectIndex) && Nearer(position, tile, nearest)) {
				nearest = tile;
			}
		}
		return nearest == position ? Vector3.zero : (Vector3)Towards(position, nearest);
	}

	/// <summary>
	/// Tiles of the hostiles in sight, nearest first, that a dash of that range can reach in a
	/// straight line (Brezenham.CanMakeMoveLine).
	/// </summary>
	public List<Vector2> ValidMovingLineTargets(Actor actor, int range) {
		List<Vector2> targets = new List<Vector2>();
		Vector3 position = actor.transform.position;
		foreach (Actor hostile in actor.VisibleHostiles()) {
			Vector3 tile = hostile.transform.position;
			if (Brezenham.CanMakeMoveLine(position, tile, range, actor.game.level)) {
				targets.Add(new Vector2(tile.x, tile.y));
			}
		}
		return targets;
	}

	/// <summary>
	/// True when tile is nearer to position than best; best equal to position means none yet.
	/// </summary>
	private static bool Nearer(Vector3 position, Vector3 tile, Vector3 best) {
		return best == position || Vector3.Distance(position, tile) < Vector3.Distance(position, best);
	}

	private static Vector2 Towards(Vector3 from, Vector3 to) {
		float dx = to.x - from.x;
		float dy = to.y - from.y;
		if (Mathf.Abs(dx) >= Mathf.Abs(dy)) {
			return new Vector2(dx > 0 ? 1 : -1, 0);
		}
		return new Vector2(0, dy > 0 ? 1 : -1);
	}
}
