/*
 * Handles an actor's death in order: an optional sound and log line, experience and item drops at
 * its position, spilling its inventory onto the level, a visibility refresh, and finally
 * destroying its GameObject. A player keeps its inventory when an enabled HitodamaDeath or
 * HooDeath component is present.
 */
using UnityEngine;
using System.Collections.Generic;

public class Death : MonoBehaviour, IPersistent {
	public GameObject drop;

    public GameObject addDrop;

	public bool dropExp;

	public AudioClip deathSfx;

	public bool deathSoundLog;
	
	public void Died() {
		Actor actor = GetComponent<Actor> ();
		bool player = actor.brain.IsPlayer ();

		if (this.deathSoundLog && actor.visibility.inFov) {
			EventManager.TriggerEventOneArg ("play sfx", this.deathSfx);
			string subject = actor.GetName();
			// Non-players that are in the field of view but not visible are logged as something.
			if (!player && !actor.visibility.visible)
				subject = "something";
			EventManager.TriggerEvent ("log", new Dictionary<string, object> {
				{"message", "_subject _verb."},
				{"_subject", subject},
				{"_verb", "die|dies"}
			});
		}

		// drop some experience points
		Level level = actor.game.level;
		if(this.dropExp) {
			GameObject expPrefab = GameObject.Find("World").GetComponent<World>().exp;
			// The experience drop is spawned as an actor from the World's exp prefab and placed
			// where this actor died.
			Actor expDrop = YokaiIndex.MakeYokai(expPrefab, Vector3.zero);
			expDrop.InitOnLevel(actor.game, level, this.transform.position);
		}
		
		// drop some items
		if (drop != null && UnityEngine.Random.value < 0.8f) {
			// The drop chance is 80 percent; the item is tagged with this actor's yokai index if
			// it has a SetMaker receiver.
			Item item = ItemIndex.MakeItem(drop, transform.position);
            item.SendMessage("SetMaker", actor.yokaiIndex, SendMessageOptions.DontRequireReceiver);
			level.AddItem(item);
		}

        // A separate 50 percent roll, so both drops can appear together.
        if (addDrop != null && UnityEngine.Random.value < 0.5f) {
            Item item = ItemIndex.MakeItem(addDrop, transform.position);
            item.SendMessage("SetMaker", actor.yokaiIndex, SendMessageOptions.DontRequireReceiver);
            level.AddItem(item);
        }

		HitodamaDeath hitodama = GetComponent<HitodamaDeath> ();
        HooDeath hoo = GetComponent<HooDeath> ();
        // Non-players always spill their inventory; a player's items stay put only while
        // HitodamaDeath or HooDeath is present and enabled, leaving them for that component to
        // move to the new body.
        if (!player || hitodama == null || hitodama.isDisabled) {
            // drop items
            if (!player || hoo == null || hoo.isDisabled) {
                level.AddBunchOfItems(GetComponent<Inventory>().RemoveAllItems(), transform.position);
                if (player)
                    EventManager.TriggerEventNoArgs("inventory update");
            }
		}

		// sync vision
		if (!player) {
			// Visibility is marked dirty and recomputed from the player's field of view once this
			// actor is gone.
			actor.game.level.DirtyVisibility ();
			actor.game.level.RefreshVisibility (actor.game.playerMonster.fov);
		}

		Destroy (this.gameObject);
	}

	private static string KEY = "death";

	public void SaveToDictionary(Dictionary<string, object> dictionary) {
		// Only dropExp is persisted.
		dictionary.Add (KEY, dropExp);
	}
	
	public void LoadFromDictionary(Dictionary<string, object> dictionary) {
		dropExp = (bool)dictionary [KEY];
	}
}
