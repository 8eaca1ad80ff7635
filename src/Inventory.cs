/*
 * Holds up to size items for an actor, equipping each item as it comes in and unequipping it on
 * removal, and raises inventoryUpdated after every change. Items with a Ticker get a per-turn
 * callback: TurnAction fires tickEvent, and each such item is subscribed to it while held. The
 * inventory is saved as item indices plus each item's persistent component state, and rebuilt from
 * those on load.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.Events;

[Serializable]
public class InventoryUpdatedEvent : UnityEvent<List<Item>>{}
[Serializable]
public class InventoryTickEvent : UnityEvent<Inventory>{}

public class Inventory : MonoBehaviour, IPersistent, TurnExecutor.ITurnListener {

	private const int INVENTORY_LAYER = 10;
	
	public int size = 5;
	public InventoryUpdatedEvent inventoryUpdated;
	
	/// <summary>
	/// Holds ProcessTurnInventory for every Ticker item currently held.
	/// </summary>
	private InventoryTickEvent tickEvent;

	private List<Item> items;
	
	void Awake () {
		this.items = new List<Item>();
		this.tickEvent = new InventoryTickEvent ();
	}
	
	public int Count {
		get {
			return this.items.Count;
		}
	}

	public int Priority {
		get {
			return Constants.INVENTORY_PRIORITY;
		}
	}
	
	public bool IsFull() {
		return this.items.Count >= this.size;
	}
	
	public bool Contains(Item item) {
		return this.items.Contains (item);
	}

	public bool Contains(int itemIndex) {
		foreach (Item item in this.items) {
			if (item.itemIndex == itemIndex)
				return true;
		}
		return false;
	}
	
	public void AddBunchOfItems(List<Item> newItems) {
		// Example: size 5 holding 3 and receiving 4 gives overweight 2, so the first 2 go in and
		// the last 2 are dropped on the level at the actor's position.
		int overweight = newItems.Count - (this.size - this.items.Count);
		if (overweight <= 0) {
			foreach (Item item in newItems) {
				this.AddItem (item);
			}
		} else {
			Actor actor = GetComponent<Actor> ();
			int inNewInventory = newItems.Count - overweight;
			List<Item> inventoryList = newItems.GetRange (0, inNewInventory);
			foreach (Item item in inventoryList) {
				this.AddItem (item);
			}
			actor.game.level.AddBunchOfItems (newItems.GetRange (inNewInventory, overweight), actor.transform.position);
		}
	}

	public void AddItem(Item item) {
		this.AddItem(item, false, this.items.Count);
	}
	
	public void AddItem(Item item, bool restoring) {
		this.AddItem(item, restoring, this.items.Count);
	}

	private void AddItem(Item item, bool restoring, int index) {
		// Adding to a full inventory is silently ignored; AddBunchOfItems sends any surplus to the
		// level instead.
		if (this.items.Count >= this.size) {
			return;
		}
		
		this.items.Insert (index, item);

		Equippable equippable = item.GetComponent<Equippable> ();
		// When restoring, only items flagged equipOnRestore are equipped again.
		if (equippable != null && (!restoring || equippable.equipOnRestore))
			equippable.OnEquip (GetComponent<Actor> ());

		item.transform.parent = null;
		// Held items are detached from any parent and moved to layer 10; RemoveItem puts them back
		// on layer 0.
		item.gameObject.layer = INVENTORY_LAYER;
	
		Ticker ticker = item.GetComponent<Ticker>();
		if(ticker != null) {
			this.tickEvent.AddListener(ticker.ProcessTurnInventory);
		}
		this.inventoryUpdated.Invoke(this.items);
	}
	
	public void ReplaceItem(Item newItem, Item oldItem) {
		// The index is taken before removal so the new item lands in the old item's slot.
		int index = this.items.IndexOf(oldItem);
		this.RemoveItem(oldItem);
		this.AddItem(newItem, false, index);
	}

	public void RemoveItem(Item item) {
		this.items.Remove(item);
		
		Equippable equippable = item.GetComponent<Equippable> ();
		if(equippable != null)
			equippable.OnUnEquip(GetComponent<Actor>());
		
		item.gameObject.layer = 0;
		
		Ticker ticker = item.GetComponent<Ticker>();
		if(ticker != null) {
			this.tickEvent.RemoveListener(ticker.ProcessTurnInventory);
		}
		
		this.inventoryUpdated.Invoke(this.items);
	}
	
	public List<Item> GetItems() {
		// The live list is returned, not a copy.
		return this.items;
	}

	public List<Item> RemoveAllItems() {
		// Works on a copy because RemoveItem changes the list that would otherwise be enumerated.
		List<Item> allItems = new List<Item>();
		allItems.AddRange(this.items);
		foreach (Item item in allItems) {
			this.RemoveItem(item);
		}
		return allItems;
	}

	/** (de)serialization support **/


	[Serializable]
	public class Snapshot {
		public int[] itemIndices;
		public List<Dictionary<string, object>> itemSnapshots;
		
		public Snapshot(Inventory inventory) {
			int i = 0;
			this.itemIndices = new int[inventory.items.Count];
			this.itemSnapshots = new List<Dictionary<string, object>>();
			
			foreach (Item item in inventory.items) {
				IPersistent[] persistentComponents = item.GetComponents<IPersistent>();
				if(persistentComponents != null) {
					Dictionary<string, object> map = new Dictionary<string, object>();
					foreach (IPersistent component in persistentComponents) {
						component.SaveToDictionary(map);
					}
					// itemSnapshots and itemIndices stay parallel, with entry i describing the
					// item at index i.
					this.itemSnapshots.Insert(i, map);
				}
				this.itemIndices[i++] = item.itemIndex;
			}
		}
	}

	private static string KEY = "inventory";
	
	public void SaveToDictionary(Dictionary<string, object> dictionary) {
		dictionary.Add (KEY, new Snapshot (this));
	}
	
	public void LoadFromDictionary(Dictionary<string, object> dictionary) {
		Snapshot snapshot = (Snapshot) dictionary [KEY];
		for (int i = 0; i < snapshot.itemIndices.Length; i++) {
			// Each item is rebuilt from its index, its components load the saved state, and then
			// it is added with restoring set.
			Item item = ItemIndex.MakeItem(snapshot.itemIndices[i], Vector3.zero);
			
			IPersistent[] persistentComponents = item.GetComponents<IPersistent>();
			if(persistentComponents != null) {
				Dictionary<string, object> map = snapshot.itemSnapshots[i];
				foreach (IPersistent component in persistentComponents) {
					component.LoadFromDictionary(map);
				}
			}
			this.AddItem(item, true);
		}
	}

	public void TurnAction () {
		this.tickEvent.Invoke(this);
	}
}
