using UnityEngine;

/// <summary>
/// A crushing blow at the adjacent tile: the damage dice against the caster's to-hit. An empty
/// tile still spends the turn.
/// </summary>
public class Crush : Action {
	public Vector2 placement;

	private Dice damage;
	private bool scales;

	public Crush(Dice damage, bool scales, float duration) {
		this.damage = damage;
		this.scales = scales;
		this.duration = duration;
	}

	public override ActionResult OnPerform() {
		if (scales) {
			// The dice are copied before the shift so the level's shared damage dice stay
			// unchanged.
			damage = new Dice(damage);
			damage.shift += actor.characterProgression.AbilityScalingNumber();
		}

		Actor target = actor.game.level.ActorAt(placement);
		if (target != null) {
			Attack attack = new Attack(damage.Roll(), actor.stats.ToHit());
			Attack.Info info = attack.Perform(this, actor, target);
			if (actor.visibility.inFov) {
				// The melee sounds, as for a plain attack.
				actor.SendMessage("OnSoundEvent", info.hit ? SoundGenerator.Sounds.MELEEATTACKHIT :
					SoundGenerator.Sounds.MELEEATTACKMISS, SendMessageOptions.DontRequireReceiver);
			}
		}
		return Succeed();
	}
}
