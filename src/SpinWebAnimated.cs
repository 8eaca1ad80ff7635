using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Jorougumo's web: spun onto a tile within range that a shot could reach. A monster aims at the
/// nearest foe it can reach; with none, it spins the web on a free tile beside itself, where its
/// enchanted thread can reach it.
/// </summary>
public class SpinWebAnimated : AbilityAction, TargetingAction {
	private const string CLIP_NAME = "SpinWeb";
	public GameObject spiderWeb;
	public int[] range;
	public int[] stuckFor;

	private TargetingPart targetingPart;
	private int spiderWebEffectIndex;

	void Start() {
		targetingPart = new TargetingPart(this, animationTrigger);
		spiderWebEffectIndex = EffectIndex.GetIndex(spiderWeb);
	}

	public override void Init(params object[] args) {
		action = new SpinWeb(spiderWeb, stuckFor[ability.level], FindActionDuration(CLIP_NAME));
		if (args != null) {
			targetingPart.SetAction(action, (int)args[0]);
		} else {
			targetingPart.SetAction(action);
		}
	}

	/// <summary>
	/// A web can be spun onto the target's tile.
	/// </summary>
	public bool IsValidTarget(Actor actor, Actor target) {
		return CanSpinAt(actor, target.transform.position);
	}

	/// <summary>
	/// Open ground, not the spinner's own tile, holding no web yet, and within range along a line
	/// a shot could take.
	/// </summary>
	private bool CanSpinAt(Actor actor, Vector3 tile) {
		Level level = actor.game.level;
		Vector3 position = actor.transform.position;
		TileMetaInfo info = level.mapLayer[(int)tile.y, (int)tile.x];
		if (tile == position || info == null || !info.traversable) {
			return false;
		}
		EffectPile effects = level.EffectsAt(tile);
		if (effects != null && effects.Contains(spiderWebEffectIndex)) {
			return false;
		}
		return Brezenham.CanMakeShootingLine(position, tile, range[ability.level], level);
	}

	/// <summary>
	/// The first empty tile beside the actor, facing side first, that can take a web; the actor's
	/// own tile when there is none.
	/// </summary>
	private Vector2 FreeTileBeside(Actor actor) {
		Vector3 position = actor.transform.position;
		List<Vector3> dirs = new List<Vector3> { new Vector3(actor.facingRight ? 1 : -1, 0, 0) };
		dirs.AddRange(SquareGrid.DIRS);
		foreach (Vector3 dir in dirs) {
			Vector3 tile = position + dir;
			if (actor.game.level.ActorAt(tile) == null && CanSpinAt(actor, tile)) {
				return tile;
			}
		}
		return position;
	}

	// ********** TARGETING ********** //
	public Dictionary<string, object> CreateTargetingEvent(List<IAction> actions, GameResult gameResult) {
		Actor actor = action.actor;
		Vector3 position = actor.transform.position;

		Vector2 cursor = FreeTileBeside(actor);
		foreach (Actor hostile in actor.VisibleHostiles()) {
			if (IsValidTarget(actor, hostile)) {
				cursor = hostile.transform.position;
				break;
			}
		}

		return new Dictionary<string, object> {
			{"shooter", new Vector2((int)position.x, (int)position.y)},
			{"los", actor.fov},
			{"range", range[ability.level]},
			{"mode", (int) TargetingEventArgs.Mode.SHOT},
			{"cursor", cursor},
			{"level", actor.game.level}
		};
	}

	public bool OnTargetSelected(Dictionary<string, object> args) {
		object trajectory = null;
		if (args != null && args.TryGetValue("trajectory", out trajectory)) {
			targetingPart.trajectory = (Vector2[])trajectory;
			if (targetingPart.trajectory.Length > 0 && CanSpinAt(action.actor, targetingPart.trajectory[0])) {
				((SpinWeb)action).placement = targetingPart.trajectory[0];
				return true;
			}
			if (action.actor.brain.IsPlayer()) {
				EventManager.TriggerEvent("log", new Dictionary<string, object> {
					{"message", "You cannot spin a web there."}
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

	// ********** INFO ********** //
	public override string FillInTheBlanks(string description, int index) {
		// {0} is the range, {1} the turns a catch stays stuck.
		return string.Format(description, range[index], stuckFor[index]);
	}
}
