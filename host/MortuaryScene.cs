// The mortuary: the list of past runs and the lifetime numbers, on two tabs.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
	static GameObject endingRow, gridItem;

	static void MortuaryPrefabs()
	{
		if (endingRow != null) return;
		endingRow = EngineHost.Prefab("Ending");
		endingRow.AddComponent<RectTransform>();
		var ending = endingRow.AddComponent<Ending>();
		ending.number = Make.Part("Number", endingRow).AddComponent<Text>();
		ending.icon = Make.Part("Icon", endingRow).AddComponent<Image>();
		ending.nickname = Make.Part("Nickname", endingRow).AddComponent<Text>();
		ending.comments = Make.Part("Comments", endingRow).AddComponent<Text>();
		ending.date = Make.Part("Date", endingRow).AddComponent<Text>();
		ending.lostColor = new Color(0.6f, 0.6f, 0.6f, 1);
		ending.wonColor = new Color(1, 0.85f, 0.3f, 1);
		ending.iconScale = 1.2f;
		ending.iconScaleCurve = AnimationCurve.Linear(0, 0, 1, 1);
		ending.iconScaleTime = 0.3f;
		ending.iconScaleRest = 1f;

		gridItem = EngineHost.Prefab("Grid Item");
		gridItem.AddComponent<RectTransform>();
		var item = gridItem.AddComponent<GridItem>();
		item.icon = Make.Part("Icon", gridItem).AddComponent<Image>();
		item.number = Make.Part("Number", gridItem).AddComponent<Text>();
	}

	static void Mortuary()
	{
		MortuaryPrefabs();
		Basics();
		Content.MakeItemIndex();
		Transform canvas = Make.Canvas("Canvas");
		var mortuary = canvas.gameObject.AddComponent<Mortuary>();

		var tabs = Make.Object<ToggleButtonGroup>("Tabs", canvas);
		GameObject endingsPane = Make.Object("Endings Pane", canvas);
		GameObject numbersPane = Make.Object("Numbers Pane", canvas);
		mortuary.endingsToggle = ToggleChoice("Endings Tab", tabs, "ENDINGS", () => {
			endingsPane.SetActive(true);
			numbersPane.SetActive(false);
		});
		mortuary.numbersToggle = ToggleChoice("Numbers Tab", tabs, "NUMBERS", () => {
			endingsPane.SetActive(false);
			numbersPane.SetActive(true);
		});
		numbersPane.SetActive(false);

		var scroll = Make.Object<ScrollRect>("Endings Scroll", endingsPane.transform);
		mortuary.endingContentRoot = Make.Object("Endings", scroll.transform).AddComponent<RectTransform>();
		scroll.content = (RectTransform)mortuary.endingContentRoot;
		mortuary.endingsScrollViewExtension = scroll.gameObject.AddComponent<ScrollViewExtension>();
		mortuary.endingPrefab = endingRow;
		mortuary.endingsEmptyPaneMessage = Make.Label("No Endings", endingsPane.transform, "No runs have ended yet.").gameObject;
		mortuary.endingsEmptyPaneMessage.SetActive(false);

		mortuary.numbersContentRoot = numbersPane.transform;
		mortuary.gridItemPrefab = gridItem;
		mortuary.lockedItemMaterial = new Material(null);
		mortuary.lockedItemColor = new Color(0.2f, 0.2f, 0.2f, 1);
		mortuary.maxFloorReached = Number(numbersPane.transform, "Deepest floor");
		mortuary.maxDamagePerTurnText = Number(numbersPane.transform, "Most damage in a turn");
		mortuary.maxKillsPerTurnText = Number(numbersPane.transform, "Most kills in a turn");
		mortuary.totalKillsText = Number(numbersPane.transform, "Kills");
		mortuary.corpsesBuriedText = Number(numbersPane.transform, "Corpses buried");
		mortuary.sakeEnjoyedText = Number(numbersPane.transform, "Sake enjoyed");
		mortuary.creaturesVanquishedGrid = Grid(numbersPane.transform, "Creatures vanquished");
		mortuary.foodConsumedGrid = Grid(numbersPane.transform, "Food eaten");
		mortuary.corpsesConsumedGrid = Grid(numbersPane.transform, "Corpses eaten");
		mortuary.powdersConsumedGrid = Grid(numbersPane.transform, "Powders taken");
		mortuary.amuletsCollectedGrid = Grid(numbersPane.transform, "Amulets found");

		mortuary.retryButton = Make.Button("Retry", canvas, "RETRY", () => mortuary.HandleButton("retry")).gameObject;
		mortuary.retryButton.SetActive(false);
		Make.Button("Back", canvas, "BACK", () => mortuary.HandleButton("back"));
	}

	static Text Number(Transform pane, string caption)
	{
		GameObject line = Make.Object(caption, pane);
		Make.Label("Caption", line.transform, caption);
		return Make.Label("Value", line.transform, "");
	}

	static GameObject Grid(Transform pane, string caption)
	{
		GameObject section = Make.Object(caption, pane);
		Make.Label("Caption", section.transform, caption);
		return Make.Object("Grid", section.transform);
	}
}
