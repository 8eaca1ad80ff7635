// Item prefabs by category (code = category code + place in the category) and the item registry.
using System;
using System.Collections.Generic;
using UnityEngine;

public static partial class Content
{
	/// <summary>
	/// Holds a category's code and its weight. In MakeItemIndex these become the ItemCategory
	/// fields. Items are stored as prefab and weight pairs in the order they were added.
	/// </summary>
	class Category
	{
		public int code;
		public float weight;
		public readonly List<KeyValuePair<GameObject, float>> items = new List<KeyValuePair<GameObject, float>>();
	}

	/// <summary>
	/// Categories in creation order; MakeItemIndex lists them in this same order.
	/// </summary>
	static readonly List<Category> categories = new List<Category>();
	/// <summary>
	/// Maps names to prefabs. A repeated name overwrites the earlier entry, and an alias key can
	/// point two names at one prefab.
	/// </summary>
	static readonly Dictionary<string, GameObject> itemsByName = new Dictionary<string, GameObject>();

	/// <summary>
	/// The dictionary indexer throws KeyNotFoundException for an unknown name, so BuildItems must
	/// run before any lookup.
	/// </summary>
	public static GameObject Item(string name) { return itemsByName[name]; }

	static Category NewCategory(int code, float weight)
	{
		var category = new Category { code = code, weight = weight };
		categories.Add(category);
		return category;
	}

	static GameObject NewItem(Category category, string name, float weight, string description)
	{
		// Sprited's cached '!' sprite is replaced straight away. Each item gets its own sprite
		// from EngineHost.Sprite, made on every call.
		GameObject prefab = Sprited(name, '!', 5);
		// Each item has its own picture (drawers show it), printed on the map as '!'.
		prefab.GetComponent<SpriteRenderer>().sprite = EngineHost.Sprite(name, '!');
		var item = prefab.AddComponent<Item>();
		item.itemName = name;
		item.title = name;
		item.description = description;
		var takable = prefab.AddComponent<Takable>();
		takable.pickUpSfx = Clip("pick up");
		takable.dropSfx = Clip("drop");
		// The position in this list is the item's place in its category. Adding or reordering
		// calls in BuildItems shifts the codes of every later item in that category.
		category.items.Add(new KeyValuePair<GameObject, float>(prefab, weight));
		itemsByName[name] = prefab;
		return prefab;
	}

	static T Amulet<T>(Category amulets, string name, float weight, bool equipOnRestore, string equipMessage, string unequipMessage) where T : Equippable
	{
		// The description is derived from the equip message. "Your skin hardens" becomes "Your
		// skin hardens while you carry it."
		T amulet = NewItem(amulets, name, weight, equipMessage + " while you carry it.").AddComponent<T>();
		amulet.equipMessage = equipMessage;
		amulet.unequipMessage = unequipMessage;
		amulet.equipOnRestore = equipOnRestore;
		return amulet;
	}

	static Edible Food(Category category, string name, float weight, int nutrition, string comment)
	{
		// The description prefixes the comment. "Sweet and chewy." becomes "Food: Sweet and
		// chewy."
		Edible food = NewItem(category, name, weight, "Food: " + comment).AddComponent<Edible>();
		food.nutrition = nutrition;
		food.comment = comment;
		food.sound = Clip("eat");
		return food;
	}

	static T Powder<T>(Category powders, string name, float weight, string description) where T : Powder
	{
		GameObject prefab = NewItem(powders, name, weight, description);
		T powder = prefab.AddComponent<T>();
		var usable = prefab.AddComponent<UsablePowder>();
		usable.verb = "inhale|inhales";
		usable.sound = Clip("powder");
		return powder;
	}

	static void BuildItems()
	{
		// Amulets: code 8 is the Hōō Omamori (HooDeath takes it from the inventory by that code).
		Category amulets = NewCategory(ItemIndex.AMULETS_CATEGORY, 1);
		Amulet<AllPurposeOmamori>(amulets, "All-Purpose Omamori", 1, true, "You feel shielded from harm", "You feel exposed");
		Amulet<BoneOmamori>(amulets, "Bone Omamori", 0.5f, false, "Your aim feels certain", "Your aim wavers");
		Amulet<DeguchiOmamori>(amulets, "Deguchi Omamori", 1, true, "You sense the way out", "You lose the way out");
		Amulet<EarthOmamori>(amulets, "Earth Omamori", 0.5f, true, "You feel every creature of the floor", "The creatures of the floor fade from your mind");
		Amulet<FireOmamori>(amulets, "Fire Omamori", 1, false, "Your blows burn", "Your blows cool down");
		Amulet<MetalOmamori>(amulets, "Metal Omamori", 1, false, "Your skin hardens", "Your skin softens");
		Amulet<MoonOmamori>(amulets, "Moon Omamori", 1, false, "Spirit energy flows into you", "Spirit energy ebbs away");
		Amulet<SoulOmamori>(amulets, "Soul Omamori", 1, true, "The ground cannot hold you", "You feel the ground again");
		Amulet<HooOmamori>(amulets, "Hoo Omamori", 0.5f, true, "A phoenix watches over you", "The phoenix leaves you");
		Amulet<SunOmamori>(amulets, "Sun Omamori", 1, false, "You feel vigorous", "Your vigour fades");
		Amulet<TimeOmamori>(amulets, "Time Omamori", 0.5f, false, "Time slows around you", "Time flows as before").speedBonus = 50;
		Amulet<WaterOmamori>(amulets, "Water Omamori", 1, false, "You move like water", "You feel heavy again");
		Amulet<WoodOmamori>(amulets, "Wood Omamori", 1, false, "Your hunger quiets", "Your hunger returns");
		Amulet<TutorialOmamori>(amulets, "Tutorial Omamori", 0, false, "The lesson is over", "");
		// The alias is only a dictionary key, not a category entry. MakeItemIndex therefore lists
		// Sun Omamori once, while amuletReplacement can still be found by the alias name.
		itemsByName["Amulet Replacement"] = itemsByName["Sun Omamori"];

		// Food: code 101 is the wax gourd of the tutorial.
		Category food = NewCategory(ItemIndex.FOOD_CATEGORY, 4);
		Food(food, "Dango", 2, 600, "Sweet and chewy.").gameObject.AddComponent<DangoEffect>().hp = 3;
		Food(food, "Wax Gourd", 2, 900, "Watery, but filling.");
		TofuEffect tofu = Food(food, "Tofu", 1, 700, "Soft and plain.").gameObject.AddComponent<TofuEffect>();
		tofu.bonusDefense = 2;
		tofu.duration = 20;
		tofu.tofuDefense = StatusEffect("Tofu Defense");
		Food(food, "Rice Ball", 3, 1200, "Just like home.");

		// Powders: code 200 is the heart powder World places and the tutorial hands out.
		Category powders = NewCategory(ItemIndex.POWDERS_CATEGORY, 2);
		Powder<HeartPowder>(powders, "Heart Powder", 2, "Restores health.").bonusHp = 10;
		Powder<BrainPowder>(powders, "Brain Powder", 2, "Restores spirit energy.").bonusSp = 10;
		EyePowder eye = Powder<EyePowder>(powders, "Eye Powder", 1, "Hides you from other eyes for a while.");
		eye.duration = 15;
		eye.damageMultiplier = 2;
		eye.evasionBonus = 20;
		LiverPowder liver = Powder<LiverPowder>(powders, "Liver Powder", 1, "Cleanses ailments and wards off new ones.");
		liver.chanceToResistNegativeEffects = 0.5f;
		liver.duration = 30;
		LungPowder lung = Powder<LungPowder>(powders, "Lung Powder", 1, "Quickens you for a while.");
		lung.duration = 15;
		MixedPowder mixed = Powder<MixedPowder>(powders, "Mixed Powder", 0.5f, "Restores health and spirit energy.");
		mixed.bonusHp = 6;
		mixed.bonusSp = 6;
		eye.invisible = StatusEffect("Invisible");
		liver.liverPowderEffect = StatusEffect("Purified");
		lung.hasted = StatusEffect("Hasted");

		// Scrolls are placed by the world with their own text.
		Category scrolls = NewCategory(ItemIndex.SCROLLS_CATEGORY, 0);
		NewItem(scrolls, "Scroll", 0, "").AddComponent<Scroll>();

		// Corpses, left by the dead; food for some yokai.
		Category corpses = NewCategory(ItemIndex.CORPSES_CATEGORY, 0);
		Food(corpses, "Corpse", 0, 800, "An acquired taste.").gameObject.AddComponent<MadeFrom>();
		Food(corpses, "Pile of Bones", 0, 300, "Crunchy.").gameObject.AddComponent<MadeFrom>();

		Category alcohol = NewCategory(ItemIndex.ALCOHOL_CATEGORY, 1);
		Food(alcohol, "Sake", 1, 200, "Warms you up.");
	}

	/// <summary>The item registry: one child per category, one grandchild entry per item.</summary>
	public static void MakeItemIndex()
	{
		// A null parent makes the registry a root object. Each category and its entries hang
		// beneath it.
		var index = Make.Object<ItemIndex>("ItemIndex", null);
		index.amuletReplacement = Item("Amulet Replacement");
		foreach (Category category in categories)
		{
			var categoryObject = Make.Object<ItemCategory>("Category " + category.code, index.transform);
			categoryObject.code = category.code;
			categoryObject.weight = category.weight;
			foreach (var item in category.items)
			{
				var entry = Make.Object<ItemEntry>(item.Key.name, categoryObject.transform);
				entry.prefab = item.Key;
				entry.weight = item.Value;
				// Icon makes a fresh sprite for each entry. It does not reuse the sprite already
				// on the prefab's renderer.
				entry.icon = Icon(item.Key.name);
			}
		}
	}
}
