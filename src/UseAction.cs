/*
 * Uses an item. It logs the verb and lets the usable apply its effect to the actor. It then
 * removes the item from the inventory, or else from the level, notifies consumers and destroys the
 * item object.
 */
using UnityEngine;
using Dictionary = System.Collections.Generic.Dictionary<string, object>;

public class UseAction: Action {
	private Usable usable;

	public UseAction(Usable usable) { 
		this.usable = usable;
	}

	public override ActionResult OnPerform ()
	{
		Item item = usable.GetComponent<Item>();
		EventManager.TriggerEvent ("log", new Dictionary{{"message", "_subject _verb _object."}, {"_subject", actor.GetName()}, {"_verb", usable.verb}, {"_object", item.itemName}});
		// OnUse runs before removal and destruction, so the item is still intact while it runs.
		usable.OnUse(actor);
		Inventory inventory = actor.GetComponent<Inventory>();
		if(inventory.Contains(item)) {
			inventory.RemoveItem(item);
			EventManager.TriggerEventNoArgs("inventory update");
		} else {
			game.level.RemoveItem(item);
		}
		actor.BroadcastMessage ("OnConsumed", item.itemIndex, SendMessageOptions.DontRequireReceiver);
		actor.previousPosition = Vector3.zero;
		Object.Destroy(item.gameObject);
		return Succeed();
	}
}
