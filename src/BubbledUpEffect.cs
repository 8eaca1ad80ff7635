using UnityEngine;

/// <summary>
/// A protective bubble around the bearer: the first hit that lands on it does no damage and
/// bursts it. The bearer can also burst it itself.
/// </summary>
public class BubbledUpEffect : StatusEffect {

	public void BurstBubble() {
		LogMessage("_subject _verb the bubble.", "burst|bursts");
		CancelledListener();
	}

	/// <summary>
	/// Broadcast by the actor when it is attacked, before the hit is worked out.
	/// </summary>
	public void OnDefend(Attack attack) {
		if (cancelled || attack.toHit <= attack.evasion) {
			return;
		}
		attack.baseDamage = 0;
		LogMessage("The bubble around _subject bursts.", "burst|bursts");
		CancelledListener();
	}
}
