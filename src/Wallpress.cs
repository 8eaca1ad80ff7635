/*
 * Crushes actors in the user's field of view against walls. Each one not standing on a wall tile
 * is attacked at MAX_TO_HIT once for every wall among its SquareGrid.DIRS neighbours, with a log
 * message for each attack.
 */
using System.Collections.Generic;
using UnityEngine;

public class Wallpress : Action {
	private Dice damage;
	private bool scales;

	public Wallpress(Dice damage, bool scales, float duration) {
		this.damage = damage;
		this.scales = scales;
		this.duration = duration;
	}

	public override ActionResult OnPerform() {
		if (scales) {
			// At max level the progression scaling number is added to the damage shift.
			damage = new Dice(damage);
			damage.shift += actor.characterProgression.AbilityScalingNumber();
		}

		Level level = actor.game.level;
		List<Actor> enemies = actor.ActorsInFov();
		
		foreach (Actor enemy in enemies) {
			Vector3 vPos = enemy.transform.position;
			if (level.mapLayer[(int)vPos.y, (int)vPos.x].wall) {
				continue;
			}
			foreach (Vector3 dir in SquareGrid.DIRS) {
				Vector3 vDir = vPos + dir;
				if (level.mapLayer[(int)vDir.y, (int)vDir.x].wall) {

					// MESSAGE
					EventManager.TriggerEvent("log", new Dictionary<string, object> {
						{"message", "Walls move!"}
					});

					// ATTACK
					Attack attack = new Attack(damage.Roll(), Attack.MAX_TO_HIT);
					attack.Perform(this, actor, enemy);
				}
			}
		}

		return Succeed();
	}
}
