using UnityEngine;

/// <summary>
/// The bearer is mist: every blow aimed at it passes through, and it cannot strike in melee while
/// it lasts. Damage that is not a blow (burning, hunger) still reaches it. The flag is not saved,
/// so it is set on every apply, restored or not.
/// </summary>
public class Vaporized : StatusEffect {

	public override void Apply(bool restored) {
		base.Apply(restored);
		actor.status.canMelee = false;
		if (!restored) {
			LogMessage("_subject _verb into mist.", "melt|melts");
		}
	}

	/// <summary>
	/// Broadcast by the actor when it is attacked: the blow misses (a tie goes to the defender).
	/// </summary>
	public void OnDefend(Attack attack) {
		if (cancelled) {
			return;
		}
		attack.evasion = Mathf.Max(attack.evasion, attack.toHit);
	}

	public override void UnApply(bool restored) {
		base.UnApply(restored);
		actor.status.canMelee = true;
		if (!restored) {
			LogMessage("_subject _verb shape again.", "take|takes");
		}
	}
}
