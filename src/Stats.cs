using System;
using System.Collections.Generic;

/// <summary>
/// Lifetime records kept across runs: the endings, best floor, best damage and kills in one turn,
/// and counters per yokai and per item (x is the yokai or item code, y the count).
/// </summary>
[Serializable]
public class Stats
{
	[Serializable]
	public class Ending
	{
		public int score;
		public int yokaiIndex;
		public string nickname;
		public int level;
		public string result;
		public string date;

		public Ending(int score, int yokaiIndex, string nickname, int level, string result, string date) {
			this.score = score;
			this.yokaiIndex = yokaiIndex;
			this.nickname = nickname;
			this.level = level;
			this.result = result;
			this.date = date;
		}
	}

	public List<Ending> endings;

	public int maxFloorReached;
	public int maxDamagePerTurn;
	public int maxKillsPerTurn;
	public int totalKills;
	public int corpsesBuried;
	public int sakeEnjoyed;

	public List<Vector2is> creaturesVanquished;
	public List<Vector2is> foodConsumed;
	public List<Vector2is> corpsesConsumed;
	public List<Vector2is> powdersConsumed;
	public List<Vector2is> amuletsCollected;

	/// <summary>
	/// Starts every counter at zero for each yokai and item known now, so the morgue can show the
	/// ones never met greyed out. Needs the yokai and item registries awake.
	/// </summary>
	public void InitLists() {
		endings = new List<Ending>();
		creaturesVanquished = Counters(YokaiIndex.GetIds());
		foodConsumed = Counters(ItemIndex.GetIds(ItemIndex.FOOD_CATEGORY));
		corpsesConsumed = Counters(ItemIndex.GetIds(ItemIndex.CORPSES_CATEGORY));
		powdersConsumed = Counters(ItemIndex.GetIds(ItemIndex.POWDERS_CATEGORY));
		amuletsCollected = Counters(ItemIndex.GetIds(ItemIndex.AMULETS_CATEGORY));
	}

	private static List<Vector2is> Counters(int[] ids) {
		List<Vector2is> counters = new List<Vector2is>();
		foreach (int id in ids) {
			counters.Add(new Vector2is(id, 0));
		}
		return counters;
	}

	/// <summary>
	/// Adds one to the counter of that code; a code not listed yet gets its own counter.
	/// </summary>
	public void BumpUpCounter(List<Vector2is> counter, int index) {
		foreach (Vector2is entry in counter) {
			if (entry.x == index) {
				entry.y++;
				return;
			}
		}
		counter.Add(new Vector2is(index, 1));
	}

	/// <summary>
	/// Endings are kept best score first; the new one goes after those with an equal or higher
	/// score. Returns its place in the list.
	/// </summary>
	public int AddEnding(Ending ending) {
		int index = 0;
		while (index < endings.Count && endings[index].score >= ending.score) {
			index++;
		}
		endings.Insert(index, ending);
		return index;
	}
}
