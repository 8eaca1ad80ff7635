using UnityEngine;

/// <summary>
/// Draws spirit energy back in at once.
/// </summary>
public class RechargeAnimated : AbilityAction {
	private const string CLIP_NAME = "Recharge";

	public int[] sp;

	public override void Init(params object[] args) {
		action = new Recharge(sp[ability.level], FindActionDuration(CLIP_NAME));
	}

	public override string FillInTheBlanks(string description, int index) {
		// {0} is the spirit energy regained.
		return string.Format(description, sp[index]);
	}
}
