using UnityEngine;

/// <summary>
/// Kamaitachi's medicine: heals the user, and from CURING_LEVEL on also cures its negative status
/// effects.
/// </summary>
public class MedicineAnimated : AbilityAction {
	private const string CLIP_NAME = "Medicine";
	/// <summary>
	/// First level that cures; KamaitachiBrain uses the medicine against negative effects from
	/// level 2 on.
	/// </summary>
	public const int CURING_LEVEL = 2;

	public Dice[] healing;

	public override void Init(params object[] args) {
		action = new Medicine(healing[ability.level], ability.level >= CURING_LEVEL, FindActionDuration(CLIP_NAME));
	}

	public override string FillInTheBlanks(string description, int index) {
		// {0} is the hp healed.
		return string.Format(description, healing[index].AsString());
	}
}
