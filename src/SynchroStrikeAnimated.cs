using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Karasu-tengu's synchro-strike. Its Charging component holds it for some turns first (the
/// charging status effect KarasuTenguBrain waits on); the charged use then picks a target in sight
/// with a free tile beside it, tried in SquareGrid.DIRS order, and strikes from there. A monster
/// aims at the nearest such foe.
/// </summary>
public class SynchroStrikeAnimated : AbilityAction, TargetingAction {
	private const string CLIP_NAME = "SynchroStrike";
	public Dice[] damage;

	private TargetingPart targetingPart;

	void Start() {
		targetingPart = new TargetingPart(this, animationTrigger);
	}

	public override void Init(params object[] args) {
		action = new SynchroStrike(damage[ability.level], FindActionDuration(CLIP_NAME));
		if (args != null) {
			targetingPart.SetAction(action, (int)args[0]);
		} else {
			targetingPart.SetAction(action);
		}
	}

	/// <summary>
	/// The first tile beside the target, in SquareGrid.DIRS order, that the actor can stand on
	/// (its own tile included); the target's own tile when there is none.
	/// </summary>
	private static Vector3 FreeTileBeside(Actor actor, Actor target) {
		Vector3 position = target.transform.position;
		foreach (Vector3 dir in SquareGrid.DIRS) {
			Actor other = actor.game.level.ActorAt(position + dir);
			if (actor.CanOccupy(position + dir) && (other == null || other == actor)) {
				return position + dir;
			}
		}
		return position;
	}

	// ********** TARGETING ********** //
	public Dictionary<string, object> CreateTargetingEvent(List<IAction> actions, GameResult gameResult) {
		Actor actor = action.actor;
		Vector3 position = actor.transform.position;
		Vector2 shooter = new Vector2((int)position.x, (int)position.y);

		Vector2 cursor = shooter;
		foreach (Actor hostile in actor.VisibleHostiles()) {
			if (FreeTileBeside(actor, hostile) != hostile.transform.position) {
				cursor = hostile.transform.position;
				break;
			}
		}

		return new Dictionary<string, object> {
			{"shooter", shooter},
			{"los", actor.fov},
			{"mode", (int) TargetingEventArgs.Mode.SHOT},
			{"cursor", cursor},
			{"level", actor.game.level}
		};
	}

	public bool OnTargetSelected(Dictionary<string, object> args) {
		object trajectory = null;
		if (args != null && args.TryGetValue("trajectory", out trajectory)) {
			targetingPart.trajectory = (Vector2[])trajectory;
			if (targetingPart.trajectory.Length > 0) {
				Actor actor = action.actor;
				Actor target = actor.game.level.ActorAt(targetingPart.trajectory[0]);
				if (target != null && target != actor) {
					Vector3 landing = FreeTileBeside(actor, target);
					if (landing != target.transform.position) {
						((SynchroStrike)action).placement = targetingPart.trajectory[0];
						((SynchroStrike)action).landing = landing;
						return true;
					}
				}
			}
			if (action.actor.brain.IsPlayer()) {
				EventManager.TriggerEvent("log", new Dictionary<string, object> {
					{"message", "There is nobody to strike there, or no room beside them."}
				});
			}
		}
		return false;
	}

	public void OnTargetConfirmed(List<IAction> actions, GameResult gameResult) {
		// SynchroStrike turns the user towards the target once it has landed.
		gameResult.blockingTime = action.duration;
	}

	public override ActionResult Perform(List<IAction> actions, GameResult gameResult) {
		return targetingPart.Perform(actions, gameResult);
	}

	protected override bool OnCanPerform(bool isPlayer, Actor actor) {
		// The strike moves the actor, so an immobilized actor cannot use it.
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
		// {0} is the damage.
		return string.Format(description, damage[index].AsString());
	}
}
