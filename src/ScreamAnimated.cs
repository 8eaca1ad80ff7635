using UnityEngine;

public class ScreamAnimated : AbilityAction {
	private const string CLIP_NAME = "Scream";

	public GameObject terrified;
	public int[] toHitPenalty;
	public int[] turns;

	public override void Init(params object[] args) {
		// No target is chosen, so the arguments are not read: the Aobouzu calls Init(null).
		action = new Scream(terrified, toHitPenalty[ability.level], turns[ability.level], FindActionDuration(CLIP_NAME));
	}

	public override string FillInTheBlanks(string description, int index) {
		// Placeholders are {0} to-hit penalty and {1} turns.
		return string.Format(description, toHitPenalty[index], turns[index]);
	}
}
