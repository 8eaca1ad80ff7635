using UnityEngine;

/// <summary>
/// The caster melts into mist for a few turns: blows pass through it, and it cannot strike.
/// </summary>
public class VaporizeAnimated : AbilityAction {
	private const string CLIP_NAME = "Vaporize";

	public GameObject vaporized;
	public int[] turns;

	public override void Init(params object[] args) {
		// No target is involved; the snow spirit passes an empty args.
		action = new Vaporize(vaporized, turns[ability.level], ability.level == Ability.MAX_LEVEL, FindActionDuration(CLIP_NAME));
	}

	public override string FillInTheBlanks(string description, int index) {
		// The description receives the turns the mist lasts.
		return string.Format(description, turns[index]);
	}
}
