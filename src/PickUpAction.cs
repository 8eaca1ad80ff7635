/*
 * Moves one specific item from the pile under the actor into its inventory. It fails with no side
 * effects if the item is null, missing from that pile, or the inventory is full. On success it
 * logs the pickup, refreshes the inventory, plays the pickup sound and records new amulets.
 */
using UnityEngine;

public class PickUpAction : Action {

	private Item item;

	public PickUpAction(Item item) {
		this.item = item;
	}

	public override ActionResult OnPerform ()
	{
		if(item == null) {
			return Fail();
		}
		Pile pile = game.level.ItemsAt(actor.transform.position);
		if(pile == null || pile.ItemCount() == 0) {
			return Fail();
		}
		if(!pile.Contains(item)) {
			return Fail();
		}
		Inventory inventory = actor.GetComponent<Inventory>();
		if(inventory.IsFull()) {
			return Fail();
		}

		actor.game.level.RemoveItem(item);
		actor.previousPosition = Vector3.zero;

		EventManager.TriggerEvent("log", new System.Collections.Generic.Dictionary<string, object>{{"message", "_subject _verb _object."}, {"_subject", actor.GetName()}, {"_verb", "pick up|picks up"}, {"_object", item.itemName}});
		inventory.AddItem(item);
		EventManager.TriggerEventNoArgs ("inventory update");

		EventManager.TriggerEventOneArg ("play sfx", item.GetComponent<Takable>().pickUpSfx);

        // Only the first pickup of each amulet kind adds it to the collected set, bumps and saves
        // stats, and adds 50 to the player's score.
        if(ItemIndex.CategoryCode(item.itemIndex) == ItemIndex.AMULETS_CATEGORY) {
            if(!game.collectedAmulets.Contains(item.itemIndex)) {
                game.collectedAmulets.Add(item.itemIndex);
                game.stats.BumpUpCounter(game.stats.amuletsCollected, item.itemIndex);
                Persistence.SaveStats(game.stats);

                ((PlayerBrain)game.playerMonster.brain).score += 50;
            }
        }

		return Succeed();
	}
}
