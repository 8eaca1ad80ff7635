/*
 * Opens a closed door or closes an open one at a tile position. It keeps the tile's transparency,
 * traversability and shoot-through flags in step with the door sprite. When the door is in the
 * player's view, it refreshes visibility, logs the change and emits a sound. Visibility and nearby
 * paths are then updated on every successful toggle.
 */
using UnityEngine;
using Dictionary = System.Collections.Generic.Dictionary<string, object>;

public class ToggleDoorState: Action {
	private Vector3 position;

	public ToggleDoorState(Vector3 position) { 
		this.position = position;
	}

	public override ActionResult OnPerform ()
	{
		Level level = game.level;
		Door door = null;
		Dictionary d;
		if(!level.doorsByTile.TryGetValue(position, out door)) {
			d = new Dictionary{{"message", "that door does not exist. weird, huh?"}};
			EventManager.TriggerEvent("log", d);
			return Fail();
		}

		if(door.isOpened) {
			// Closing fails if an actor, items, effects or decor occupy the door tile.
			if(level.ActorAt(position) != null || level.ItemsAt(position) != null || level.EffectsAt(position) != null || (level.decorByTile.ContainsKey(position))) {
				d = new Dictionary{{"message", "Can't close the door - there is something in the way."}};
				EventManager.TriggerEvent("log", d);
				return Fail();
			}
			door.isOpened = false;
			door.GetComponent<SpriteRenderer>().sprite = door.closedState;
			// The map layer is indexed row first, so y comes before x.
			TileMetaInfo info = level.mapLayer[(int)position.y, (int)position.x];
			info.transparent = false;
			info.traversable = false;
			info.canShootThrough = false;
		} else {
			door.isOpened = true;
			door.GetComponent<SpriteRenderer>().sprite = door.openedState;
			TileMetaInfo info = level.mapLayer[(int)position.y, (int)position.x];
			info.transparent = true;
			info.traversable = true;
			info.canShootThrough = true;
		}
		if(actor.game.playerMonster.fov.InFov(door.transform.position)) {
			level.DirtyVisibility();
			// Visibility is recomputed before the actor's playerVisible flag is read below.
			level.RefreshVisibility(actor.game.playerMonster.fov);
			string subject = actor.GetName();
			// Unseen non-player actors are logged as "something".
			if(!actor.visibility.playerVisible && !actor.brain.IsPlayer()) {
				subject = "something";
			}
			d = new Dictionary{{"message", "_subject _verb the door."}, {"_subject", subject}, {"_verb", door.isOpened ? "open|opens" : "close|closes"}};
			EventManager.TriggerEvent("log", d);
			actor.SendMessage("OnSoundEvent", door.isOpened ? SoundGenerator.Sounds.OpenDoor : SoundGenerator.Sounds.CloseDoor, SendMessageOptions.DontRequireReceiver);
		}
		level.DirtyVisibility();
		level.RegeneratePathsAroundPoint(position);
		EventManager.TriggerEventNoArgs("interactions update");

		return Succeed();
	}
}
