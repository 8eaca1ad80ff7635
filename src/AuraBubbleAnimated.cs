using UnityEngine;

/// <summary>
/// Raises a bubble of aura around the caster (BubbledUpEffect): the first hit that lands on it does
/// no damage and bursts it.
/// </summary>
public class AuraBubbleAnimated : AbilityAction {
	private const string CLIP_NAME = "AuraBubble";

	public GameObject bubbled;
	public int[] turns;

	public override void Init(params object[] args) {
		action = new AuraBubble(bubbled, turns[ability.level], FindActionDuration(CLIP_NAME));
	}

	public override string FillInTheBlanks(string description, int index) {
		// {0} is the most turns the bubble lasts.
		return string.Format(description, turns[index]);
	}
}
