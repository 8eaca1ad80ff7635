using UnityEngine;

/// <summary>
/// Adds the shinigami mask status (ShinigamiMaskEffect) to the caster for a number of turns.
/// </summary>
public class ShinigamiMask : Action {

	private GameObject shinigamiMask;
	private int turns;

	public ShinigamiMask(GameObject shinigamiMask, int turns, float duration) {
		this.shinigamiMask = shinigamiMask;
		this.turns = turns;
		this.duration = duration;
	}

	public override ActionResult OnPerform() {
		ShinigamiMaskEffect mask = (ShinigamiMaskEffect)StatusEffectIndex.MakeStatusEffect(shinigamiMask);
		mask.Init(actor, turns);
		actor.GetComponent<ActiveEffects>().AddStatusEffect(mask);
		return Succeed();
	}
}
