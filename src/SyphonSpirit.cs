using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Takes up to amount of the victim's spirit energy and gives it to the caster.
/// </summary>
public class SyphonSpirit : Action {

	public Vector2 placement;

	private int amount;

	public SyphonSpirit(int amount, float duration) {
		this.amount = amount;
		this.duration = duration;
	}

	public override ActionResult OnPerform() {
		Actor victim = game.level.ActorAt(placement);
		if (victim == null) {
			return Succeed();
		}

		// No more is taken than the victim has, e.g. 3 from a victim holding 2 takes 2.
		int drained = Mathf.Min(amount, victim.stats.sp.currentValue);
		if (drained > 0) {
			victim.stats.sp.Change(-drained);
			actor.stats.sp.Change(drained);
			if (actor.visibility.playerVisible || victim.visibility.playerVisible) {
				string victimName = victim.GetName();
				// The player's own name reads "your" to keep the log grammatical.
				string possessive = victimName.Equals(PlayerBrain.PLAYER_NAME) ? "your" : victimName + "'s";
				EventManager.TriggerEvent("log", new Dictionary<string, object> {
					{"message", "_subject _verb _poss spirit energy."},
					{"_subject", actor.GetName()},
					{"_verb", "drain|drains"},
					{"_poss", possessive}
				});
			}
		}
		return Succeed();
	}
}
