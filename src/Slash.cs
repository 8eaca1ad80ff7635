using UnityEngine;

/// <summary>
/// A slash at the adjacent tile; a blow that does damage leaves the victim bleeding for a number
/// of turns. An empty tile still spends the turn.
/// </summary>
public class Slash : Action {
	/// <summary>
	/// Hp lost by the victim on each of its turns and on each step, as after an Impale.
	/// </summary>
	private const int BLEEDING_ON_TURN = 1;
	private const int BLEEDING_ON_MOVEMENT = 2;

	public Vector2 placement;

	private GameObject bleedingEffect;
	private Dice damage;
	private int bleedingTurns;
	private bool scales;

	public Slash(GameObject bleedingEffect, Dice damage, int bleedingTurns, bool scales, float duration) {
		this.bleedingEffect = bleedingEffect;
		this.damage = damage;
		this.bleedingTurns = bleedingTurns;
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

			if (info.damage > 0 && bleedingTurns > 0) {
				Bleeding bleeding = (Bleeding)StatusEffectIndex.MakeStatusEffect(bleedingEffect);
				bleeding.Init(actor, BLEEDING_ON_TURN, BLEEDING_ON_MOVEMENT, bleedingTurns);
				target.GetComponent<ActiveEffects>().AddStatusEffect(bleeding);
			}
		}
		return Succeed();
	}
}
