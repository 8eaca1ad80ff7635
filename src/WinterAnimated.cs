using UnityEngine;

/// <summary>
/// Brings winter around the caster: the walkable tiles it sees within radius are covered with
/// snow patches (an Ice effect), on which those who walk keep sliding.
/// </summary>
public class WinterAnimated : AbilityAction {
	private const string CLIP_NAME = "Winter";

	public GameObject snowpatch;
	public int[] radius;
	public int[] turns;

	public override void Init(params object[] args) {
		// No target is involved; the snow spirit passes an empty args.
		action = new Winter(snowpatch, radius[ability.level], turns[ability.level], FindActionDuration(CLIP_NAME));
	}

	public override string FillInTheBlanks(string description, int index) {
		// {0} is the radius and {1} the turns the snow lasts.
		return string.Format(description, radius[index], turns[index]);
	}
}
