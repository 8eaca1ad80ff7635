using UnityEngine;

/// <summary>
/// Takes the ki stance: the caster meditates and gets spirit energy back each turn.
/// </summary>
public class KiStanceAnimated : AbilityAction {
	private const string CLIP_NAME = "KiStance";

	public GameObject meditation;
	public int[] sp;
	public int[] turns;

	public override void Init(params object[] args) {
		action = new KiStance(meditation, sp[ability.level], turns[ability.level], FindActionDuration(CLIP_NAME));
	}

	public override string FillInTheBlanks(string description, int index) {
		// {0} is the spirit energy per turn, {1} the number of turns.
		return string.Format(description, sp[index], turns[index]);
	}
}
