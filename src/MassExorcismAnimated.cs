using UnityEngine;

/// <summary>
/// Exorcises the foes in sight: those with purgeLimit hp or less are purged at once, the others
/// within radius are struck.
/// </summary>
public class MassExorcismAnimated : AbilityAction {
	private const string CLIP_NAME = "MassExorcism";

	public Dice[] damage;
	public int[] radius;
	public int[] purgeLimit;

	public override void Init(params object[] args) {
		action = new MassExorcism(
			damage[ability.level],
			radius[ability.level],
			purgeLimit[ability.level],
			ability.level == Ability.MAX_LEVEL,
			FindActionDuration(CLIP_NAME));
	}

	public override string FillInTheBlanks(string description, int index) {
		// {0} is the damage, {1} the radius and {2} the purge limit in hp.
		return string.Format(description, damage[index].AsString(), radius[index], purgeLimit[index]);
	}
}
