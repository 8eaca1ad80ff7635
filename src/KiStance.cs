using UnityEngine;

/// <summary>
/// Adds the meditation status to the caster: sp back on each of its turns while it lasts.
/// </summary>
public class KiStance : Action {

	private GameObject meditation;
	private int sp;
	private int turns;

	public KiStance(GameObject meditation, int sp, int turns, float duration) {
		this.meditation = meditation;
		this.sp = sp;
		this.turns = turns;
		this.duration = duration;
	}

	public override ActionResult OnPerform() {
		Meditation effect = (Meditation)StatusEffectIndex.MakeStatusEffect(meditation);
		effect.Init(sp, turns);
		actor.GetComponent<ActiveEffects>().AddStatusEffect(effect);
		return Succeed();
	}
}
