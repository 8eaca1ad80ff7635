using UnityEngine;

public class ShakeAnimated : AbilityAction {
	private const string CLIP_NAME = "Shake";

	public Dice[] damage;

	public override void Init(params object[] args) {
		// No target is chosen, so the arguments are not read: the Oni calls Init() with none.
		// Only the maximum ability level scales with character progression.
		action = new Shake(damage[ability.level], ability.level == Ability.MAX_LEVEL, FindActionDuration(CLIP_NAME));
	}

	public override string FillInTheBlanks(string description, int index) {
		return string.Format(description, damage[index].AsString());
	}
}
