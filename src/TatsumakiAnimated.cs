using UnityEngine;

/// <summary>
/// Kamaitachi's whirlwind: strikes all around and hastes the user.
/// </summary>
public class TatsumakiAnimated : AbilityAction {
	private const string CLIP_NAME = "Tatsumaki";
	/// <summary>
	/// Status effect prefab with Hasted; the same one KamaitachiBrain.hastedEffect names.
	/// </summary>
	public GameObject hastedEffect;
	public Dice[] damage;
	/// <summary>
	/// Turns the haste lasts.
	/// </summary>
	public int[] turns;

	public override void Init(params object[] args) {
		action = new Tatsumaki(hastedEffect, damage[ability.level], turns[ability.level], FindActionDuration(CLIP_NAME));
	}

	public override string FillInTheBlanks(string description, int index) {
		// {0} is the damage, {1} the turns of haste.
		return string.Format(description, damage[index].AsString(), turns[index]);
	}
}
