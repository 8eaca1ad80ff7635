/*
 * Lets an actor hide inside and travel through walls: it becomes unseen, may enter outer walls at
 * an extra movement cost, and cannot melee or use specials. For the player, a wall-embedded decor
 * is attached to the puppet and a moving-around mode event is raised, with its cancel event wired
 * to CancelledListener. Stepping onto a non-wall tile, OnSaveAction and OnDefend all call
 * CancelledListener. On removal, an actor still inside a wall is relocated to a free tile.
 */
using System.Collections.Generic;
using UnityEngine;

public class PasswallEffect : StatusEffect
{
	public GameObject walledYokai;
	public int movementCost;
	private Decor walledYokaiInstance;

	public override void Apply(bool restored)
	{
		base.Apply(restored);
		actor.visibility.SetVisibility(false, false, false);

		if (!restored) {
			actor.traversability.outerWalls = true;
			actor.stats.movementCost += movementCost;
		}

		actor.status.canMelee = actor.status.canSpecial = false;
		if (actor.brain.IsPlayer()) {
			walledYokaiInstance = DecorIndex.MakeDecor(walledYokai, transform.position);
			actor.game.level.AddDecor(walledYokaiInstance, false);
			// Mirrors the decor horizontally so it faces the same way as the actor.
			if (!actor.facingRight) {
				walledYokaiInstance.transform.localScale = new Vector3(-1f, 1f, 1f);
			}

			// Parented to the puppet so it moves with the actor's displayed body.
			walledYokaiInstance.transform.SetParent(actor.puppet.transform);
			EventManager.TriggerEventNoArgs("moving around mode");
			EventManager.StartListeningNoArgs("moving around mode cancelled", CancelledListener);
		} else {
			actor.game.level.DirtyVisibility(); // Maybe not necessary, but couldn't hurt
		}
	}

	public void OnSaveAction() {
		CancelledListener();
	}

	public void OnDefend(Attack attack) {
		CancelledListener();
	}

	public override void PositionChanged(Vector3 previousPosition) {
		// Once UnApply sets cancelled, further position changes are ignored.
		if(cancelled){ return; }

		Vector3 location = actor.transform.position;
		// Leaving wall tiles ends the effect; mapLayer is indexed by row y, then column x.
		if(!actor.game.level.mapLayer[(int)location.y, (int)location.x].wall){
			CancelledListener();
		} else if(walledYokaiInstance != null) {
			actor.game.level.MoveDecor(walledYokaiInstance, previousPosition, transform.position);
		}

		actor.game.level.DirtyVisibility();
	}

	public override void UnApply(bool restored)
	{
		base.UnApply(restored);
		cancelled = true;
		actor.visibility.SetVisibility(true, true, true);
		if (walledYokaiInstance != null) {
			actor.game.level.RemoveDecor(walledYokaiInstance, actor.transform.position);
			Destroy(walledYokaiInstance.gameObject);
		}

		actor.traversability.outerWalls = false;
		actor.status.canMelee = actor.status.canSpecial = true;

		if (!restored) {
			actor.stats.movementCost -= movementCost;

			Vector3 position = actor.transform.position;
			Level level = actor.game.level;
			// An actor still inside a wall is moved to the nearest free traversable space on the
			// level, then effects and paths at that spot are refreshed.
			if (level.mapLayer[(int)position.y, (int)position.x].wall) {
				// Searches from the actor's position for tiles with no actor that are traversable;
				// the first result is taken as the destination.
				List<Vector3> moveableSpaces = new BreadthFirst(new VisibleGrid(level, actor, false), position, delegate(Vector3 location) { return level.ActorAt(location) == null && level.mapLayer[(int)location.y, (int)location.x].traversable;}, true, true).result;

				// Abusing the instant invisibility to make this look way cooler.
				actor.game.level.DirtyUnitVisibility();
				actor.SetPosition(moveableSpaces[0], true);
				actor.game.level.ApplyEffects(actor);
				actor.game.level.RegeneratePathsAroundPoint(moveableSpaces[0]);
				if (actor.brain.IsPlayer()) {
					actor.game.level.RefreshVisibility(actor.fov);
				}
			}
		}

		// Event unhooking happens only on a fresh removal, not on restore.
		if (!restored && actor.brain.IsPlayer()) {
			EventManager.StopListeningNoArgs("moving around mode cancelled", CancelledListener);
			EventManager.TriggerEventNoArgs("cancel moving around mode");
		}
	}
}
