using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Karakasa's glide along a straight line of up to range tiles, over anything a shot could cross;
/// the Glide action lands it before the first actor or obstacle. A monster aims at the nearest foe
/// at least two tiles away that a shooting line within range reaches.
/// </summary>
public class GlideAnimated : AbilityAction, TargetingAction {
	private const string CLIP_NAME = "Glide";
	public int[] range;

	private TargetingPart targetingPart;

	void Start() {
		targetingPart = new TargetingPart(this, animationTrigger);
	}

	public override void Init(params object[] args) {
		action = new Glide(FindActionDuration(CLIP_NAME));
		if (args != null) {
			targetingPart.SetAction(action, (int)args[0]);
		} else {
			targetingPart.SetAction(action);
		}
	}

	// ********** TARGETING ********** //
	public Dictionary<string, object> CreateTargetingEvent(List<IAction> actions, GameResult gameResult) {
		Actor actor = action.actor;
		Level level = actor.game.level;
		Vector3 position = actor.transform.position;
		Vector2 shooter = new Vector2((int)position.x, (int)position.y);

		List<Vector2> targets = new List<Vector2>();
		foreach (Actor hostile in actor.VisibleHostiles()) {
			Vector3 tile = hostile.transform.position;
			if (Vector3.Distance(position, tile) >= 2f && Brezenham.CanMakeShootingLine(position, tile, range[ability.level], level)) {
				targets.Add(new Vector2(tile.x, tile.y));
			}
		}
		// With no target the cursor starts on the tile the actor faces.
		Vector2 cursor = targets.Count > 0 ? targets[0] : shooter + new Vector2(actor.facingRight ? 1 : -1, 0);

		return new Dictionary<string, object> {
			{"shooter", shooter},
			{"los", actor.fov},
			{"range", range[ability.level]},
			{"mode", (int) TargetingEventArgs.Mode.LINE},
			{"cursor", cursor},
			{"targets", targets},
			{"level", level},
			{"shooting", true}
		};
	}

	public bool OnTargetSelected(Dictionary<string, object> args) {
		object trajectory = null;
		if (args != null && args.TryGetValue("trajectory", out trajectory)) {
			targetingPart.trajectory = (Vector2[])trajectory;
			if (CanLand(action.actor, targetingPart.trajectory)) {
				((Glide)action).trajectory = targetingPart.trajectory;
				return true;
			}
			if (action.actor.brain.IsPlayer()) {
				EventManager.TriggerEvent("log", new Dictionary<string, object> {
					{"message", "There is no room to glide."}
				});
			}
		}
		return false;
	}

	/// <summary>
	/// Whether the flight has a tile to land on, as the Glide action looks for one: before the
	/// first actor or tile a shot cannot cross.
	/// </summary>
	private static bool CanLand(Actor actor, Vector2[] trajectory) {
		Level level = actor.game.level;
		foreach (Vector2 tile in trajectory) {
			if (level.ActorAt(tile) != null || !level.mapLayer[(int)tile.y, (int)tile.x].canShootThrough) {
				return false;
			}
			if (actor.CanOccupy(tile)) {
				return true;
			}
		}
		return false;
	}

	public void OnTargetConfirmed(List<IAction> actions, GameResult gameResult) {
		action.actor.OnFacingDirectionChanged(targetingPart.trajectory[0].x - action.actor.transform.position.x);
		// Glide itself holds the turn for the flight.
		gameResult.blockingTime = action.duration;
	}

	public override ActionResult Perform(List<IAction> actions, GameResult gameResult) {
		return targetingPart.Perform(actions, gameResult);
	}

	protected override bool OnCanPerform(bool isPlayer, Actor actor) {
		// Gliding moves the actor, so an immobilized actor cannot use it.
		if (!actor.status.canMove) {
			if (isPlayer) {
				EventManager.TriggerEvent("log", new Dictionary<string, object> {
					{"message", "This ability cannot be used when you are immobilized!"}
				});
			}
			return false;
		}
		return true;
	}

	// ********** INFO ********** //
	public override string FillInTheBlanks(string description, int index) {
		// {0} is the range.
		return string.Format(description, range[index]);
	}
}
