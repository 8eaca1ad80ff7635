/*
 * Builds an EnchantedThread for the current ability level and targets a tile next to the actor
 * that holds a plain spider web. The targeting event points at the first adjacent web found, or in
 * the facing direction when there is none. A selection is accepted only if its first tile has a
 * web, whose stuckFor is copied onto the action with the position. Start resolves the web's effect
 * index and creates targetingPart, so it must run before Init.
 */
using UnityEngine;
using System.Collections.Generic;

public class EnchantedThreadAnimated : AbilityAction, TargetingAction {
	private const string CLIP_NAME = "PoisonNets";
	public GameObject webEnchantingEffect;
	public GameObject enchantedSpiderWeb;
	public GameObject spiderWeb;
	public int[] bonusCount;
	public int[] durability;
	private TargetingPart targetingPart;
	private int spiderWebEffectIndex;

	private void Start() {
		targetingPart = new TargetingPart(this, animationTrigger);
		spiderWebEffectIndex = EffectIndex.GetIndex(spiderWeb);
	}

	public override void Init(params object[] args) {
		// bonusCount becomes the action's extension and durability the web's durability, both
		// taken at the current ability level.
		action = new EnchantedThread(spiderWebEffectIndex, webEnchantingEffect, enchantedSpiderWeb, bonusCount[ability.level], durability[ability.level], FindActionDuration(CLIP_NAME));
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
		Level level = actor.game.level;
		Vector3 pos = actor.transform.position;
		int x = (int)pos.x;
		int y = (int)pos.y;
		// Get direction of web
		Vector3 dir = Vector3.zero;
		// The inner break only leaves the effect loop; the check below ends the direction search
		// at the first match.
		foreach(Vector3 tryDir in SquareGrid.DIRS) {
			EffectPile effects = level.EffectsAt(pos + tryDir);
			if(effects != null) {
				foreach(Effect effect in effects.GetEffects()) {
					if(effect.index == spiderWebEffectIndex) {
						dir = tryDir;
						break;
					}
				}
			}
			if(dir != Vector3.zero) {
				break;
			}
		}
		if(dir == Vector3.zero) {
			// With no adjacent web, DIRS[0] is used when facing right and DIRS[2] otherwise.
			dir = actor.facingRight ? SquareGrid.DIRS[0] : SquareGrid.DIRS[2];
		}
		Dictionary<string, object> args = new Dictionary<string, object>();
		args.Add("shooter", new Vector2(x, y));
		args.Add("dir", dir);
		args.Add("range", 1);
		args.Add("mode", (int) TargetingEventArgs.Mode.DIRECTION);
		args.Add("level", actor.game.level);
		return args;
	}

	public bool OnTargetSelected(Dictionary<string, object> args) {
		object output = null;
		if(args != null && args.TryGetValue("trajectory", out output)) {
			targetingPart.trajectory = (Vector2[])output;
			Vector2 position = targetingPart.trajectory[0];
			EffectPile effects = action.actor.game.level.EffectsAt(position);
			if(effects != null) {
				foreach(Effect effect in effects.GetEffects()) {
					// Only a plain web qualifies; the effect is cast to SpiderWeb to read its
					// stuckFor.
					if(effect.index == spiderWebEffectIndex) {
						((EnchantedThread)action).position = position;
						((EnchantedThread)action).stuckFor = ((SpiderWeb)effect).stuckFor;
						return true;
					}
				}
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
		// When there is a bonus, durability fills {0} and bonusCount fills {1}; otherwise only
		// durability is passed.
		if(bonusCount[index] > 0) {
			return string.Format(description, durability[index], bonusCount[index]);
		}
		else {
			return string.Format(description, durability[index]);
		}
	}
}
