/*
 * One category of items, built at Awake from this object's children. Each child's ItemEntry gets
 * the category code plus its child position as its item code, and the children's weights are
 * summed. GetItemCode maps a prefab, or a prefab name, back to that code, returning -1 when it is
 * absent. ProcureRandomItemCode picks an entry with probability proportional to its weight,
 * optionally only among entries weighing at least a minimum.
 */
using UnityEngine;
using System.Collections.Generic;

public class ItemCategory : MonoBehaviour
{
	public int code;
	public float weight;
	public ItemEntry[] items;

	/// <summary>
	/// Sum of all entry weights, zeros included, set in Awake; the unfiltered roll scales by it.
	/// </summary>
	private float totalWeight;

	public int GetItemCode(Object prefab)
	{
		for (int i = 0; i < items.Length; i++) {
			if (items[i].prefab == prefab)
				return items[i].itemIndex;
		}
		return -1;
	}
	
	public int GetItemCode(string prefabName)
	{
		for (int i = 0; i < items.Length; i++) {
			if (items[i].prefab.name == prefabName)
				return items[i].itemIndex;
		}
		return -1;
	}

	public int ProcureRandomItemCode()
	{
		// Walks the entries subtracting weights until the roll falls inside one. For example, with
		// weights 1, 0 and 3 (total 4), a roll of 2.5 passes the first entry (2.5 becomes 1.5),
		// skips the zero entry, and lands on the third.
		float roll = Random.value * totalWeight;
		for (int i = 0; i < items.Length; i++) {
			if (items[i].weight == 0)
				continue;
			
			if (roll < items[i].weight) {
				return items[i].itemIndex;
			} else {
				roll -= items[i].weight;
			}
		}

		// Reached when no entry has a positive weight, or when the roll equals the total, which a
		// Random.value of exactly 1 allows.
		return -1;
	}
	
	/// <summary>
	/// Same walk, restricted to entries weighing at least minWeight. If none qualify, the total is
	/// 0 and the method returns -1; a minWeight of 0 or less keeps every entry.
	/// </summary>
	public int ProcureRandomItemCode(float minWeight)
	{
		float newTotalWeight = 0;
		List<ItemEntry> possibleItems = new List<ItemEntry>();
		foreach (ItemEntry item in items) {
			if (item.weight >= minWeight) {
				possibleItems.Add(item);
				newTotalWeight += item.weight;
			}
		}

		float roll = Random.value * newTotalWeight;
		for (int i = 0; i < possibleItems.Count; i++) {
			if (possibleItems[i].weight == 0)
				continue;
			
			if (roll < possibleItems[i].weight) {
				return possibleItems[i].itemIndex;
			} else {
				roll -= possibleItems[i].weight;
			}
		}

		return -1;
	}

	void Awake()
	{
		int n = transform.childCount;
		items = new ItemEntry[n];

		totalWeight = 0;
		for (int i = 0; i < n; i++) {
			ItemEntry entry = transform.GetChild(i).GetComponent<ItemEntry>();
			totalWeight += entry.weight;
			// For example, a category with code 100 gives its third child the code 102; ItemIndex
			// splits codes back into category and position using this layout.
			entry.itemIndex = code + i;
			items[i] = entry;
		}
	}
}
