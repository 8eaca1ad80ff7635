/*
 * Brings the actor back as a new instance of the same yokai at the same spot when it dies, unless
 * disabled. It removes the item with index 400 from the pile there. It then copies the actor
 * index, facing, level, any shapeshift effect, the HitodamaDeath setting and the ability levels to
 * the new actor. The inventory moves over minus the first item with index 8. Finally the new actor
 * becomes the player and is placed on the level.
 */
using UnityEngine;
using System.Collections.Generic;

public class HooDeath : MonoBehaviour {
	public bool isDisabled;

    public void Died() {
		if (isDisabled)
			return;

        Actor actor = GetComponent<Actor>();
        Level level = actor.game.level;

        // remove the corpse Death has just dropped
        Pile pile = level.ItemsAt(this.transform.position);
        if (pile != null) {
            Item item = null;
            foreach (Item it in pile.GetItems()) {
                if (it.itemIndex == 400) {
                    item = it;
                    break;
                }
            }
            if (item != null) {
                level.RemoveItem(item);
                Destroy(item.gameObject);
            }
        }

        // create new yokai
        Actor npc = YokaiIndex.MakeYokai(actor.yokaiIndex);
        npc.actorIndex = actor.actorIndex;
        if (!actor.facingRight)
            npc.OnFacingDirectionChanged(-1);
        // Passing false skips random ability picks; ability levels are copied from the old actor
        // below instead.
        npc.characterProgression.SetLevel(actor.characterProgression.level, false);

        // shapeshifting
        Shapeshifted shape = actor.GetComponentInChildren<Shapeshifted>();
        if (shape != null)
            npc.GetComponent<ActiveEffects>().AddStatusEffect(shape, true);

        // hitodama death
        HitodamaDeath hitodama = GetComponent<HitodamaDeath>();
        if (hitodama != null) {
            npc.gameObject.AddComponent<HitodamaDeath>().hitodamaIndex = hitodama.hitodamaIndex;
        }

        // upgrade abilities
        Ability[] aOrigin = GetComponent<ActionPool>().GetAbilities();
        Ability[] aNew = npc.GetComponent<ActionPool>().GetAbilities();
        // Levels are copied by position up to the shorter list; any extra abilities on the new
        // actor keep their own levels.
        int m = Mathf.Min(aOrigin.Length, aNew.Length);
        for (int i = 0; i < m; i++)
            aNew[i].level = aOrigin[i].level;

        // transfer inventory
        List<Item> items = actor.GetComponent<Inventory>().GetItems();

        // remove Hō
        Item itemHo = null;
        foreach (Item it in items) {
            if (it.itemIndex == 8) {
                itemHo = it;
                break;
            }
        }
        // GetItems returns the live list, so this removes the item straight from the old
        // inventory, without RemoveItem's unequip or update event.
        items.Remove(itemHo);
        Destroy(itemHo.gameObject);
        

        npc.status.isDead = true;
        npc.GetComponent<Inventory>().AddBunchOfItems(items);
        npc.status.isDead = false;

        actor.game.MakeMonsterIntoPlayer(npc);
        // Energy at ACTION_COST makes CanTakeTurn true, so the revived player can act right away.
        npc.energy.energy = Energy.ACTION_COST;
        npc.InitOnLevel(actor.game, level, actor.transform.position);

        // sync positions
        PlayerBrain newBrain = (PlayerBrain)npc.brain;
        newBrain.OnPositionChanged(Vector3.zero);
        newBrain.Sync((PlayerBrain)actor.brain);
        npc.visibility.inFov = true;

        // message
        EventManager.TriggerEvent("log", new Dictionary<string, object>() {
            {"message", "Hōō Omamori brings you back to life, disappearing in the process."}
        });
    }
}
