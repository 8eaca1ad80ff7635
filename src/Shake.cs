using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The caster shakes the ground: every other actor within RADIUS tiles of it, diagonals
/// included (the square of 5 by 5 around it), is struck for the damage dice.
/// </summary>
public class Shake : Action {
	/// <summary>
	/// Two tiles: every tile closer than 3, as the Oni's brain measures it.
	/// </summary>
	public const int RADIUS = 2;

	private Dice damage;
	private bool scales;

	public Shake(Dice damage, bool scales, float duration) {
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

		Level level = actor.game.level;
		Vector3 centre = actor.transform.position;

		// The victims are gathered first, since a blow that kills takes its victim off the level.
		List<Actor> victims = new List<Actor>();
		for (int dy = -RADIUS; dy <= RADIUS; dy++) {
			for (int dx = -RADIUS; dx <= RADIUS; dx++) {
				Actor other = level.ActorAt(centre + new Vector3(dx, dy, 0));
				if (other != null && other != actor) {
					victims.Add(other);
				}
			}
		}

		if (actor.visibility.playerVisible) {
			EventManager.TriggerEvent("log", new Dictionary<string, object> {
				{"message", "The ground shakes!"}
			});
		}

		// Nobody keeps their footing: like the moving walls, the shaking ground always hits.
		foreach (Actor victim in victims) {
			Attack attack = new Attack(damage.Roll(), Attack.MAX_TO_HIT);
			attack.Perform(this, actor, victim);
		}

		return Succeed();
	}
}
