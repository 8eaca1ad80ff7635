/*
 * A stack of at most SIZE items at one integer grid cell. Items go at the end or at an index, and
 * an item added to a full pile is destroyed instead. Snapshot stores each item's code alongside
 * whatever its IPersistent components save. The Pile(Snapshot, Level) constructor rebuilds the
 * items from those codes through ItemIndex.MakeItem, restores their saved data, and hooks any
 * Ticker to the level's tick event.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Pile
{
	/// <summary>
	/// Capacity read by IsFull; a pile already holding SIZE items destroys any item added to it.
	/// </summary>
	public static int SIZE = 5;

	[Serializable]
	public class Snapshot {
		public int x;
		public int y;
		public int[] itemIndices;
		public List<Dictionary<string, object>> itemSnapshots;
		
		public Snapshot(Pile pile) {
			this.x = pile.x;
			this.y = pile.y;
			int i = 0;
			this.itemIndices = new int[pile.items.Count];
			this.itemSnapshots = new List<Dictionary<string, object>>();
			foreach (Item item in pile.items) {
				IPersistent[] persistents = item.GetComponents<IPersistent>();
				Dictionary<string, object> snapshot = new Dictionary<string, object>();
				if (persistents != null) {
					foreach (IPersistent persistent in persistents) {
						persistent.SaveToDictionary(snapshot);
					}
					// Since i equals the list count here, Insert appends. GetComponents returns an
					// empty array rather than null, so every item adds a dictionary, possibly
					// empty, keeping itemSnapshots aligned with itemIndices.
					itemSnapshots.Insert(i, snapshot);
				}
				itemIndices[i++] = item.itemIndex;
			}
		}
	}

	private List<Item> items;
	public int x;
	public int y;
	
	public Pile(Vector3 position)
	{
		// The cast truncates toward zero, so 3.7 becomes 3.
		x = (int)position.x;
		y = (int)position.y;
		items = new List<Item>();
	}
	
	public Pile(Snapshot snapshot, Level level)
	{
		x = snapshot.x;
		y = snapshot.y;
		Vector3 position = new Vector3(x, y, 0);
		items = new List<Item>();
		for (int i = 0; i < snapshot.itemIndices.Length; i++) {
			Item item = ItemIndex.MakeItem(snapshot.itemIndices[i], position);
			IPersistent[] persistents = item.GetComponents<IPersistent>();
			if (persistents != null) {
				// Relies on itemSnapshots[i] belonging to the same item as itemIndices[i].
				Dictionary<string, object> dic = snapshot.itemSnapshots[i];
				foreach (IPersistent persistent in persistents) {
					persistent.LoadFromDictionary(dic);
				}
			}
			items.Add(item);
			// Items with a Ticker are subscribed to the level's tick event, so they keep
			// processing turns after a load.
			Ticker ticker = item.GetComponent<Ticker>();
			if (ticker != null) {
				level.tickEvent.AddListener(ticker.ProcessTurnLevel);
			}
		}
	}
	
	public void AddItem(Item item, int index) 
	{
		if (IsFull()) {
			UnityEngine.Object.Destroy(item.gameObject);
		} else {
			// An index past the end is logged and clamped to an append; a negative index makes
			// List.Insert throw.
			if (index > items.Count) {
				Debug.Log("trying to put item with index" + index + " into pile of count " + items.Count);
				index = items.Count;
			}
			items.Insert(index, item);
		}
	}

	public int AddItem(Item item) 
	{
		if (IsFull()) {
			UnityEngine.Object.Destroy(item.gameObject);
		} else {
			items.Add(item);
		}
		// Returns the new item's position, or, when the pile was full and the item was destroyed,
		// the last existing item's index; a full pile of 5 returns 4.
		return items.Count - 1;
	}
	
	public bool Contains(Item item)
	{
		return items.Contains(item);
	}
	
	/// <summary>
	/// Matches by item code, so any item of that kind counts.
	/// </summary>
	public bool Contains(int itemIndex)
	{
		foreach (Item item in items) {
			if (item.itemIndex == itemIndex)
				return true;
		}
		
		return false;
	}

	public void RemoveItem(Item item) 
	{
		items.Remove(item);
	}
	
	public int ItemCount()
	{
		return items.Count;
	}
	
	/// <summary>
	/// Returns the pile's own list, so changes made through it change the pile.
	/// </summary>
	public List<Item> GetItems()
	{
		return items;
	}
	
	public void SetVisible(bool on)
	{
		for (int i = 0; i < items.Count; i++) {
			items[i].spriteRenderer.enabled = on;
		}
	}
	
	public bool IsFull() {
		// A pile holding exactly SIZE items already counts as full.
		return items.Count >= Pile.SIZE;
	}
	
	public Snapshot TakeSnapshot() {
		return new Snapshot(this);
	}
}
