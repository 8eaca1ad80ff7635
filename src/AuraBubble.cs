using UnityEngine;

/// <summary>
/// Adds the bubbled status to the caster for a number of turns.
/// </summary>
public class AuraBubble : Action {

	private GameObject bubbled;
	private int turns;

	public AuraBubble(GameObject bubbled, int turns, float duration) {
		this.bubbled = bubbled;
		this.turns = turns;
		this.duration = duration;
	}

	public override ActionResult OnPerform() {
		BubbledUpEffect bubble = (BubbledUpEffect)StatusEffectIndex.MakeStatusEffect(bubbled);
		bubble.Init(actor, turns);
		actor.GetComponent<ActiveEffects>().AddStatusEffect(bubble);
		return Succeed();
	}
}
