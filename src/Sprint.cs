using UnityEngine;

/// <summary>
/// The caster breaks into a sprint: a haste status (Hasted, with the speed bonus set on its
/// prefab) for a number of turns.
/// </summary>
public class Sprint : Action {
	private GameObject sprinting;
	private int turns;

	public Sprint(GameObject sprinting, int turns, float duration) {
		this.sprinting = sprinting;
		this.turns = turns;
		this.duration = duration;
	}

	public override ActionResult OnPerform() {
		Hasted hasted = (Hasted)StatusEffectIndex.MakeStatusEffect(sprinting);
		hasted.Init(null, turns);
		actor.GetComponent<ActiveEffects>().AddStatusEffect(hasted);
		return Succeed();
	}
}
