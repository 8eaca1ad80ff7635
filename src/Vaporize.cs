using UnityEngine;

/// <summary>
/// Turns the caster into mist (the Vaporized status effect) for a number of turns.
/// </summary>
public class Vaporize : Action {

	private GameObject vaporized;
	private int turns;
	private bool scales;

	public Vaporize(GameObject vaporized, int turns, bool scales, float duration) {
		this.vaporized = vaporized;
		this.turns = turns;
		this.scales = scales;
		this.duration = duration;
	}

	public override ActionResult OnPerform() {
		if (scales) {
			// At max level the mist lasts longer by the scaling number.
			turns += actor.characterProgression.AbilityScalingNumber();
		}
		Vaporized mist = (Vaporized)StatusEffectIndex.MakeStatusEffect(vaporized);
		mist.Init(actor, turns);
		actor.GetComponent<ActiveEffects>().AddStatusEffect(mist);
		return Succeed();
	}
}
