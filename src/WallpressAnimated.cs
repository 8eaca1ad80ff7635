/*
 * Builds a Wallpress from the damage dice for the current ability level, with scaling only at
 * Ability.MAX_LEVEL, and fills descriptions with that dice text.
 */
using UnityEngine;

public class WallpressAnimated : AbilityAction {
	private const string CLIP_NAME = "WallPress";

	public Dice[] damage;

	public override void Init(params object[] args) {
		action = new Wallpress(damage[ability.level], ability.level == Ability.MAX_LEVEL, FindActionDuration(CLIP_NAME));
	}

	public override string FillInTheBlanks(string description, int index) {
		return string.Format(description, damage[index].AsString());
	}
}
