/*
 * Moves the actor one step by an offset, or hands the step to another action. A zero offset rests.
 * An occupant is swapped with when the faction relation equals Constants.O and the tile can be
 * occupied; otherwise the occupant is attacked if the actor can melee. A closed door is opened.
 * Blocked moves fail, with a bump sound only for the player.
 */
using UnityEngine;

public class WalkAction: Action {
	public Vector3 offset;

	public WalkAction(Vector2 offset) { 
		this.offset = offset;
	}

	public WalkAction(Vector2 offset, float duration) { 
		this.offset = offset;
		this.duration = duration;
	}
	
	/// <summary>
	/// Cost comes from the actor's movement cost stat rather than a fixed value.
	/// </summary>
	public override int Cost()
    {
		return actor.stats.movementCost;
	}

	public override ActionResult OnPerform()
    {
		if(offset == Vector3.zero) {
			return Alternate(new RestAction(duration));
		}
		actor.OnFacingDirectionChanged(offset.x);
		Vector3 dest = actor.transform.position + offset;
		Actor other = game.level.ActorAt(dest);
		bool canOccupy = actor.CanOccupy(dest);
		if(other != null) {
			// The relation is checked both ways, so either faction's entry alone leads to the swap
			// branch.
			if(Constants.FACTIONS_RELATIONS[actor.Team, other.Team] == Constants.O || Constants.FACTIONS_RELATIONS[other.Team, actor.Team] == Constants.O) {
				if(canOccupy) {
					return Alternate(new SwitchPlacesAction(actor, other));
				} else {
					// play sound
                    if(actor.brain.IsPlayer()) {
                        actor.SendMessage("OnSoundEvent", SoundGenerator.Sounds.Bump, SendMessageOptions.DontRequireReceiver);
                        EventManager.TriggerEventOneArg("side effect", 0.1f);
                    }
                    return ActionResult.FAILURE;
				}
			} else if(actor.status.canMelee) {
				AnimatedAction act = actor.actionPool.GetAction(ActionPool.ATTACK);
				act.Init(other.actorIndex);
				return Alternate(act);
			} else {
				return ActionResult.FAILURE;
			}
		}

		Door door = null;
		if(game.level.doorsByTile.TryGetValue(dest, out door) && !door.isOpened) {
			return Alternate(new ToggleDoorState(dest));
		}

		if(!canOccupy) {
			if(actor.brain.IsPlayer()) {
                actor.SendMessage("OnSoundEvent", SoundGenerator.Sounds.Bump, SendMessageOptions.DontRequireReceiver);
                EventManager.TriggerEventOneArg("side effect", 0.1f);
            }
            return ActionResult.FAILURE;
		}

		// Unit visibility is marked dirty before the position changes.
		game.level.DirtyUnitVisibility();
		actor.SetPosition(dest, false);
		// needs to be here since we SetPosition with updatePathing = false in onPerform
		game.level.RegeneratePathsAroundPoint(dest);
		// The move sound plays only when the player can see the actor.
		if(actor.visibility.playerVisible) {
			actor.SendMessage("OnSoundEvent", SoundGenerator.Sounds.Move, SendMessageOptions.DontRequireReceiver);
		}

		return ActionResult.SUCCESS;
	}
}
