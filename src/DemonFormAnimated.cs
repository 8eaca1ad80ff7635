using UnityEngine;

/// <summary>
/// The nekomata drops its disguise: for a few turns a Nekomata Demon takes its place (with the
/// player's control, for the player), then the nekomata comes back as it was.
/// </summary>
public class DemonFormAnimated : AbilityAction {
	private const string CLIP_NAME = "DemonForm";

	/// <summary>
	/// The demon's yokai prefab.
	/// </summary>
	public GameObject demon;
	public GameObject demonFormEffect;
	public int[] turns;

	public override void Init(params object[] args) {
		// No target is chosen, so the arguments are not read: the nekomata passes NOT_NEEDED and
		// the player null.
		action = new DemonForm(demon, demonFormEffect, turns[ability.level], ability.level == Ability.MAX_LEVEL, FindActionDuration(CLIP_NAME));
	}

	public override string FillInTheBlanks(string description, int index) {
		// The description receives the turns the demon form lasts.
		return string.Format(description, turns[index]);
	}
}
