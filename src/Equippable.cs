/*
 * Base for items that change an actor while equipped. OnEquip and OnUnEquip first log the item's
 * message, with a period appended, through the "log" event, then call the subclass hooks
 * OnEquipped and OnUnEquipped, which do nothing here. Subclasses override the two hooks in pairs,
 * most of them undoing on removal what they did on equipping.
 */
using UnityEngine;
using System.Collections.Generic;

public class Equippable : MonoBehaviour {
	public string equipMessage;
	public string unequipMessage;
	public bool equipOnRestore;
	
	public void OnEquip(Actor actor)
	{
		// A dead actor gets no log line but still receives the hook's effect; an empty message
		// also skips logging.
		if (!actor.status.isDead && equipMessage != string.Empty) {
			Dictionary<string, object> blackboard = new Dictionary<string, object>();
			blackboard.Add("message", equipMessage + ".");
			EventManager.TriggerEvent("log", blackboard);
		}
		
		OnEquipped(actor);
	}
	
	protected virtual void OnEquipped(Actor actor) {
	}
	
	public void OnUnEquip(Actor actor)
	{
		if (!actor.status.isDead && unequipMessage != string.Empty) {
			Dictionary<string, object> blackboard = new Dictionary<string, object>();
			blackboard.Add("message", unequipMessage + ".");
			EventManager.TriggerEvent("log", blackboard);
		}
		
		OnUnEquipped(actor);
	}
	
	protected virtual void OnUnEquipped(Actor actor) {
	}
}
