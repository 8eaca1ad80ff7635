using UnityEngine;

/// <summary>
/// Karakasa's long tongue: a lick at an adjacent actor that may paralyze it.
/// </summary>
public class TasteAnimated : AdjacentTargetingAnimated {
	private const string CLIP_NAME = "Taste";
	/// <summary>
	/// Status effect prefab with Paralyzed; the same one KarakasaBrain.paralyzed names.
	/// </summary>
	public GameObject paralyzedEffect;
	/// <summary>
	/// Chance from 0 to 1 that the lick paralyzes.
	/// </summary>
	public float[] chance;
	/// <summary>
	/// Turns the paralysis lasts.
	/// </summary>
	public int[] count;

	protected override Action CreateAction() {
		return new Taste(paralyzedEffect, chance[ability.level], count[ability.level], FindActionDuration(CLIP_NAME));
	}

	protected override void Aim(Vector2 placement) {
		((Taste)action).placement = placement;
	}

	// ********** INFO ********** //
	public override string FillInTheBlanks(string description, int index) {
		// {0} is the chance in percent, {1} the turns of paralysis.
		return string.Format(description, chance[index] * 100.0f, count[index]);
	}
}
