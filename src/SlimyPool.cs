using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Slime left by an aobouzu: a trap that hits whoever steps into it, other than its creator, with
/// its damage once per arrival. Evolution turns pools into minions that keep the damage.
/// </summary>
public class SlimyPool : Effect {
	private Dice damage;
	/// <summary>
	/// actorIndex of the actor standing in the pool when last looked at, or -1.
	/// </summary>
	private int occupantIndex = -1;

	public void Init(Actor creator, Dice damage, Level level) {
		Init(creator, level);
		this.damage = damage;
	}

	public Dice GetDamage() {
		return damage;
	}

	protected override void EffectSomething() {
		Actor actor = level.ActorAt(transform.position);
		int actorIndex = actor != null ? actor.actorIndex : -1;
		// Standing still in the pool does not spring it again.
		if (actorIndex == occupantIndex) {
			return;
		}
		occupantIndex = actorIndex;

		if (actor == null || actor == creator || actor.status.isDead) {
			return;
		}

		Attack attack = new Attack(damage.Roll(), Attack.MAX_TO_HIT);
		attack.Perform(null, creator, actor);
	}

	public override void SaveToDictionary(Dictionary<string, object> dict) {
		dict.Add("damage", damage);
		dict.Add("occupant", occupantIndex);
	}

	public override void RestoreFromDictionary(Dictionary<string, object> dict) {
		damage = (Dice)dict["damage"];
		occupantIndex = (int)dict["occupant"];
	}
}
