// The mortuary: the list of past runs, the lifetime numbers, the online ranking and each yokai's
// records, on four tabs.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
	/// <summary>
	/// Row and cell templates for the endings, the numbers grids and the ranking and records lists,
	/// made by MortuaryPrefabs.
	/// </summary>
	static GameObject endingRow, gridItem, recordRow;

	static void MortuaryPrefabs()
	{
		// The first template doubles as the made-once flag, so a return to the mortuary reuses all
		// three.
		if (endingRow != null) return;
		endingRow = EngineHost.Prefab("Ending");
		endingRow.AddComponent<RectTransform>();
		var ending = endingRow.AddComponent<Ending>();
		ending.number = Make.Part("Number", endingRow).AddComponent<Text>();
		ending.icon = Make.Part("Icon", endingRow).AddComponent<Image>();
		ending.nickname = Make.Part("Nickname", endingRow).AddComponent<Text>();
		ending.comments = Make.Part("Comments", endingRow).AddComponent<Text>();
		ending.date = Make.Part("Date", endingRow).AddComponent<Text>();
		// Lost runs are drawn grey and won ones gold.
		ending.lostColor = new Color(0.6f, 0.6f, 0.6f, 1);
		ending.wonColor = new Color(1, 0.85f, 0.3f, 1);
		ending.iconScale = 1.2f;
		ending.iconScaleCurve = AnimationCurve.Linear(0, 0, 1, 1);
		// The icon scales up to 1.2 over 0.3 s, then rests for 1.
		ending.iconScaleTime = 0.3f;
		ending.iconScaleRest = 1f;

		gridItem = EngineHost.Prefab("Grid Item");
		gridItem.AddComponent<RectTransform>();
		var item = gridItem.AddComponent<GridItem>();
		item.icon = Make.Part("Icon", gridItem).AddComponent<Image>();
		item.number = Make.Part("Number", gridItem).AddComponent<Text>();

		recordRow = EngineHost.Prefab("Record");
		recordRow.AddComponent<RectTransform>();
		var record = recordRow.AddComponent<Record>();
		record.number = Make.Part("Number", recordRow).AddComponent<Text>();
		record.icon = Make.Part("Icon", recordRow).AddComponent<Image>();
		record.comment = Make.Part("Comment", recordRow).AddComponent<Text>();
	}

	static void Mortuary()
	{
		MortuaryPrefabs();
		// CreationPrefabs runs before Records() reads yokaiListItem.
		CreationPrefabs();
		Basics();
		// Of the four indexes the game scene makes, only the item index is made here.
		Content.MakeItemIndex();
		Transform canvas = Make.Canvas("Canvas");
		var mortuary = canvas.gameObject.AddComponent<Mortuary>();

		var tabs = Make.Object<ToggleButtonGroup>("Tabs", canvas);
		GameObject endingsPane = Make.Object("Endings Pane", canvas);
		GameObject numbersPane = Make.Object("Numbers Pane", canvas);
		GameObject rankingPane = Make.Object("Ranking Pane", canvas);
		GameObject recordsPane = Make.Object("Records Pane", canvas);
		GameObject[] panes = { endingsPane, numbersPane, rankingPane, recordsPane };
		var ranking = rankingPane.AddComponent<GlobalRanking>();
		// Each tab shows its own pane and hides the other three; only the ranking tab does more.
		mortuary.endingsToggle = ToggleChoice("Endings Tab", tabs, "ENDINGS", () => ShowOnly(panes, endingsPane));
		mortuary.numbersToggle = ToggleChoice("Numbers Tab", tabs, "NUMBERS", () => ShowOnly(panes, numbersPane));
		ToggleChoice("Ranking Tab", tabs, "RANKING", () => {
			ShowOnly(panes, rankingPane);
			// Each time the ranking tab is chosen, GetRecords runs again.
			ranking.GetRecords();
		});
		ToggleChoice("Records Tab", tabs, "RECORDS", () => ShowOnly(panes, recordsPane));
		// The endings pane is the one showing when the scene opens.
		ShowOnly(panes, endingsPane);

		var scroll = Make.Object<ScrollRect>("Endings Scroll", endingsPane.transform);
		mortuary.endingContentRoot = Make.Object("Endings", scroll.transform).AddComponent<RectTransform>();
		// The field holds the RectTransform made just above, so the cast back to RectTransform
		// holds.
		scroll.content = (RectTransform)mortuary.endingContentRoot;
		mortuary.endingsScrollViewExtension = scroll.gameObject.AddComponent<ScrollViewExtension>();
		mortuary.endingPrefab = endingRow;
		mortuary.endingsEmptyPaneMessage = Make.Label("No Endings", endingsPane.transform, "No runs have ended yet.").gameObject;
		// The no-endings message starts hidden.
		mortuary.endingsEmptyPaneMessage.SetActive(false);

		mortuary.numbersContentRoot = numbersPane.transform;
		mortuary.gridItemPrefab = gridItem;
		mortuary.lockedItemMaterial = new Material(null);
		mortuary.lockedItemColor = new Color(0.2f, 0.2f, 0.2f, 1);
		// Each Number call gives a captioned line and returns its empty value label for the
		// mortuary to fill.
		mortuary.maxFloorReached = Number(numbersPane.transform, "Deepest floor");
		mortuary.maxDamagePerTurnText = Number(numbersPane.transform, "Most damage in a turn");
		mortuary.maxKillsPerTurnText = Number(numbersPane.transform, "Most kills in a turn");
		mortuary.totalKillsText = Number(numbersPane.transform, "Kills");
		mortuary.corpsesBuriedText = Number(numbersPane.transform, "Corpses buried");
		mortuary.sakeEnjoyedText = Number(numbersPane.transform, "Sake enjoyed");
		// Each Grid call returns the grid object under its caption, where grid items go.
		mortuary.creaturesVanquishedGrid = Grid(numbersPane.transform, "Creatures vanquished");
		mortuary.foodConsumedGrid = Grid(numbersPane.transform, "Food eaten");
		mortuary.corpsesConsumedGrid = Grid(numbersPane.transform, "Corpses eaten");
		mortuary.powdersConsumedGrid = Grid(numbersPane.transform, "Powders taken");
		mortuary.amuletsCollectedGrid = Grid(numbersPane.transform, "Amulets found");

		Ranking(ranking);
		Records(Make.Object<PerYokaiRecords>("Yokai Grid", recordsPane.transform));

		// The retry button starts hidden; BACK is always shown.
		mortuary.retryButton = Make.Button("Retry", canvas, "RETRY", () => mortuary.HandleButton("retry")).gameObject;
		mortuary.retryButton.SetActive(false);
		Make.Button("Back", canvas, "BACK", () => mortuary.HandleButton("back"));
	}

	/// <summary>
	/// Example: with the four panes and shown set to endingsPane, endings goes on and the other
	/// three go off; a shown object not in the array turns them all off.
	/// </summary>
	static void ShowOnly(GameObject[] panes, GameObject shown)
	{
		foreach (GameObject pane in panes) pane.SetActive(pane == shown);
	}

	/// <summary>The best scores of the day, the week and all time, each on a tab of its own.</summary>
	static void Ranking(GlobalRanking ranking)
	{
		ranking.recordPrefab = recordRow;
		var tabs = Make.Object<ToggleButtonGroup>("Ranking Tabs", ranking.transform);
		// The panes are in the order daily, weekly, all time, and the tabs below index them as 0,
		// 1 and 2.
		GameObject[] panes = { Make.Object("Daily", ranking.transform), Make.Object("Weekly", ranking.transform), Make.Object("All Time", ranking.transform) };
		ranking.dailyToggle = ToggleChoice("Daily Tab", tabs, "DAILY", () => ShowOnly(panes, panes[0]));
		ToggleChoice("Weekly Tab", tabs, "WEEKLY", () => ShowOnly(panes, panes[1]));
		ToggleChoice("All Time Tab", tabs, "ALL TIME", () => ShowOnly(panes, panes[2]));
		// The daily pane shows first, matching the dailyToggle the ranking keeps.
		ShowOnly(panes, panes[0]);
		ranking.dailyRecordsRoot = Make.Object("Daily Records", panes[0].transform).transform;
		ranking.weeklyRecordsRoot = Make.Object("Weekly Records", panes[1].transform).transform;
		ranking.allTimeRecordsRoot = Make.Object("All Time Records", panes[2].transform).transform;
		// The empty-tab labels start blank.
		ranking.dailyTabEmpty = Make.Label("Daily Empty", panes[0].transform, "");
		ranking.weeklyTabEmpty = Make.Label("Weekly Empty", panes[1].transform, "");
		ranking.allTimeTabEmpty = Make.Label("All Time Empty", panes[2].transform, "");
	}

	/// <summary>A grid of the yokai (the grid's only children); a tap on one lists its best scores of all time.</summary>
	static void Records(PerYokaiRecords records)
	{
		// The name, list and empty message go beside the grid in its pane, so the grid itself
		// holds only the yokai.
		Transform pane = records.transform.parent;
		records.listItem = yokaiListItem;
		// Six yokai per row, with a margin of 4.
		records.entriesPerRaw = 6;
		records.margin = 4;
		records.inactiveColour = new Color(0.6f, 0.6f, 0.6f, 1);
		records.activeColour = Color.white;
		// Locked yokai are drawn dark and named "???".
		records.lockedMaterial = new Material(null) { name = "locked" };
		records.lockedColor = new Color(0.2f, 0.2f, 0.2f, 1);
		records.lockedText = "???";
		records.yokaiName = Make.Label("Yokai Name", pane, "");
		records.recordsRoot = Make.Object("Records", pane).transform;
		records.recordPrefab = recordRow;
		records.emptyMessage = Make.Label("No Records", pane, "");
		records.scrollbar = Make.Object("Records Scrollbar", pane);
	}

	/// <summary>
	/// Returns the value label; the caption stays fixed.
	/// </summary>
	static Text Number(Transform pane, string caption)
	{
		GameObject line = Make.Object(caption, pane);
		Make.Label("Caption", line.transform, caption);
		return Make.Label("Value", line.transform, "");
	}

	/// <summary>
	/// Returns the inner "Grid" object, not the section, so the caption is its sibling.
	/// </summary>
	static GameObject Grid(Transform pane, string caption)
	{
		GameObject section = Make.Object(caption, pane);
		Make.Label("Caption", section.transform, caption);
		return Make.Object("Grid", section.transform);
	}
}
