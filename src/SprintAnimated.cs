using UnityEngine;

public class SprintAnimated : AbilityAction {
	private const string CLIP_NAME = "Sprint";

	public GameObject sprinting;
	public int[] turns;

	public override void Init(params object[] args) {
		// No target is chosen, so the arguments are not read: the Mouryou calls Init() with none.
		action = new Sprint(sprinting, turns[ability.level], FindActionDuration(CLIP_NAME));
	}

	public override string FillInTheBlanks(string description, int index) {
		return string.Format(description, turns[index]);
	}
}
