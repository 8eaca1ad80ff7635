/*
 * Static registry of all item categories, filled from this object's children at Awake. An item
 * code is a category code, which is a multiple of codeBase, plus the item's child position in that
 * category. This lets MakeItem and GetEntry go from a code straight to an entry, and lets
 * GetItemCode search every category to map a prefab back to its code. ProcureRandomItem rolls
 * twice: first a category by category weight, then an item within it by item weight.
 */
using UnityEngine;
using System.Collections.Generic;

public class ItemIndex : MonoBehaviour
{
	public GameObject amuletReplacement;
	public List<int> placedAmulets;
	public static ItemIndex instance;

	// Item code ranges
	public const int AMULETS_CATEGORY = 0;
	public const int FOOD_CATEGORY = 100;
	public const int POWDERS_CATEGORY = 200;
	public const int SCROLLS_CATEGORY = 300;
	public const int CORPSES_CATEGORY = 400;
	public const int ALCOHOL_CATEGORY = 500;
	
	/// <summary>
	/// Keyed by category code. Every static method reads it, so they all need this object's Awake
	/// to have run first.
	/// </summary>
	static Dictionary<int, ItemCategory> categories;
	static float totalWeight;
	/// <summary>
	/// Width of each category's code range; a category must hold fewer than codeBase entries for
	/// its codes to map back correctly.
	/// </summary>
	public static int codeBase = 100;
	
	/// <summary>
	/// Spawns the prefab at the position with no rotation, then finds its code by searching every
	/// category; the code is -1 if no category lists the prefab.
	/// </summary>
	public static Item MakeItem(Object prefab, Vector3 position)
	{
		GameObject go = (GameObject)Instantiate(prefab, position, Quaternion.identity);
		Item item = go.GetComponent<Item>();

		item.itemIndex = GetItemCode(prefab);
		
		return item;
	}
	
	public static Item MakeItem(int code, Vector3 position)
	{
		// For example, code 214 gives category 200 and position 14, so the item comes from
		// categories[200].items[14]. The category must exist and the position must be in range.
		int categoryCode = CategoryCode(code);
		int indexInCategory = code - categoryCode;
		return MakeItem(categories[categoryCode].items[indexInCategory].prefab, position);
	}
	
	public static int CategoryCode(int itemCode) {
		// Integer division drops the remainder, so 214 / 100 × 100 gives 200.
		return (itemCode / codeBase) * codeBase;
	}

	public static int GetItemCode(string prefabName)
	{
		// Categories are searched in dictionary order, and the first match wins.
		foreach (KeyValuePair<int, ItemCategory> entry in categories) {
			int code = entry.Value.GetItemCode(prefabName);
			if (code >= 0)
				return code;
		}
		return -1;
	}
	
	public static int GetItemCode(Object prefab)
	{
		foreach (KeyValuePair<int, ItemCategory> entry in categories) {
			int code = entry.Value.GetItemCode(prefab);
			if (code >= 0)
				return code;
		}
		return -1;
	}
	
	/// <summary>
	/// For example, with two categories weighing 3 and 1, a roll of 3.2 passes the first (3.2
	/// becomes 0.2) and lands in the second; an item is then rolled inside that category.
	/// </summary>
	public static Item ProcureRandomItem(Vector3 position)
	{
		float roll = Random.value * totalWeight;
		foreach (KeyValuePair<int, ItemCategory> entry in categories) {
			float w = entry.Value.weight;
			if (w == 0)
				continue;
			
			if (roll < w) {
				return MakeItem(entry.Value.ProcureRandomItemCode(), position);
			} else {
				roll -= w;
			}
		}

		// Reached when no category has a positive weight, or when the roll equals the total
		// weight.
		return null;
	}
	
	/// <summary>
	/// Chooses within a single category, so category weights play no part.
	/// </summary>
	public static Item ProcureRandomItem(int categoryId, float minWeight, Vector3 position) {
		// No item of the category weighs minWeight or more: like the roll above, nothing is made.
		int code = ProcureRandomItemCode(categoryId, minWeight);
		return code < 0 ? null : MakeItem(code, position);
	}
	
	public static int ProcureRandomItemCode(int categoryId, float minWeight)
	{
		// Throws KeyNotFoundException if categoryId is not a loaded category code.
		ItemCategory category = categories[categoryId];
		return category.ProcureRandomItemCode(minWeight);
	}

	/// <summary>
	/// Reads only each category's code and weight, so it does not depend on the children's Awake
	/// order. Duplicate category codes make Dictionary.Add throw.
	/// </summary>
	void Awake()
	{
		instance = this;

		int n = transform.childCount;
		categories = new Dictionary<int, ItemCategory>();

		totalWeight = 0;
		for (int i = 0; i < n; i++) {
			ItemCategory category = transform.GetChild(i).GetComponent<ItemCategory>();
			totalWeight += category.weight;
			categories.Add(category.code, category);
		}

		placedAmulets = new List<int>();
	}

	/// <summary>
	/// Returns the category's item codes in child order, that is, from its code up to its code plus
	/// the count minus 1.
	/// </summary>
	public static int[] GetIds(int categoryId)
	{
		ItemCategory category = categories[categoryId];
		int[] ids = new int[category.items.Length];
		int i = 0;
		foreach (ItemEntry entry in category.items) {
			ids[i++] = entry.itemIndex;
		}
		
		return ids;
	}

	/// <summary>
	/// Same split as MakeItem(int), done inline; for example, code 305 returns
	/// categories[300].items[5].
	/// </summary>
	public static ItemEntry GetEntry(int code)
	{
		int categoryCode = (code / codeBase) * codeBase;
		int indexInCategory = code - categoryCode;
		return categories[categoryCode].items[indexInCategory];
	}
}
