using UnityEngine;

/// <summary>
/// Puts on the shinigami mask: for a few turns the wearer cannot die.
/// </summary>
public class ShinigamiMaskAnimated : AbilityAction {
	private const string CLIP_NAME = "ShinigamiMask";

	public GameObject shinigamiMask;
	public int[] turns;

	public override void Init(params object[] args) {
		action = new ShinigamiMask(shinigamiMask, turns[ability.level], FindActionDuration(CLIP_NAME));
	}

	public override string FillInTheBlanks(string description, int index) {
		// {0} is the number of turns the mask is worn.
		return string.Format(description, turns[index]);
	}
}
