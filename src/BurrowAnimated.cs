/*
 * Builds a Burrow action from per-level tables and decides when it may be used. Init takes entry
 * ability.level from each array and turns scaling on only at Ability.MAX_LEVEL. OnCanPerform
 * rejects stairs tiles and tiles that already hold an in-ground effect.
 */
using UnityEngine;
using System.Collections.Generic;

public class BurrowAnimated : AbilityAction {

	private const string CLIP_NAME = "Burrow";

	public GameObject hole;
	public Dice[] hp;
	public int[] buff;
	public int[] buffDuration;

	public BurrowAnimated () {}

	public override void Init (params object[] args) {
		action = new Burrow(hole, hp[ability.level], buff[ability.level], buffDuration[ability.level], ability.level == Ability.MAX_LEVEL, FindActionDuration(CLIP_NAME));
	}

	protected override bool OnCanPerform (bool isPlayer, Actor actor) {
		Level level = actor.game.level;
		if (level.stairsByTile.ContainsKey(actor.transform.position)) {
			if (isPlayer) {
				// Only the player is told why; other actors are refused silently.
				EventManager.TriggerEvent("log", new Dictionary<string, object>{{"message", "You cannot burrow here."}});
			}
			return false;
		}
		EffectPile steppedOn = level.EffectsAt(actor.transform.position);
		if (steppedOn != null && steppedOn.ContainsType(EffectType.IN_GROUND)) {
			if (isPlayer) {
				EventManager.TriggerEvent("log", new Dictionary<string, object>{{"message", "You cannot burrow here."}});
			}
			return false;
		}
		return true;
	}

	public override string FillInTheBlanks (string description, int index) {
		// Levels without a buff fill only the hit-point placeholder, so their description must use
		// just {0}.
		if (buff[index] > 0) {
			return string.Format(description, hp[index].AsString(), buff[index], buffDuration[index]);
		}
		return string.Format(description, hp[index].AsString());
	}

}
