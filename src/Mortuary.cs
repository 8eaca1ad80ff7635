/*
 * Builds the morgue screen from persisted stats in Start: summary numbers, the list of past
 * endings, and five icon grids of counts. Static fields carry state into this scene: selectedIndex
 * and hasWon mark the ending to highlight and scroll to, and hasPlayed reveals the retry button;
 * each is cleared once used. Every pane is emptied before it is refilled, and grid tiles with a
 * zero count get the locked material and colour. HandleButton either returns to the title scene or
 * starts a new game, the latter only once.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

public class Mortuary : MonoBehaviour
{
	#region Fields

	public Transform endingContentRoot;
	public ToggleButton endingsToggle;
	public GameObject endingPrefab;
	public GameObject endingsEmptyPaneMessage;
	public ScrollViewExtension endingsScrollViewExtension;

	public Transform numbersContentRoot;
	public ToggleButton numbersToggle;
	public GameObject numbersSectionPrefab;
	public GameObject gridItemPrefab;
	public Material lockedItemMaterial;
	public Color lockedItemColor;

	public Text maxFloorReached;
	public Text maxDamagePerTurnText;
	public Text maxKillsPerTurnText;
	public Text totalKillsText;
	public Text corpsesBuriedText;
	public Text sakeEnjoyedText;

	public GameObject creaturesVanquishedGrid;
	public GameObject foodConsumedGrid;
	public GameObject corpsesConsumedGrid;
	public GameObject powdersConsumedGrid;
	public GameObject amuletsCollectedGrid;

	public GameObject retryButton;

	StringFormatter stringFormatter; 

	/// <summary>
	/// Set on the first retry so that repeated presses do not start the game scene load again.
	/// </summary>
	bool handledRetry;

	/// <summary>
	/// Selected ending index.
	/// Default is -1 (none).
	/// </summary>
	public static int selectedIndex = -1;
	/// <summary>
	/// When true on entry, Start shows the retry button and resets this flag, so it is acted on
	/// once.
	/// </summary>
	public static bool hasPlayed;
	/// <summary>
	/// Picks wonColor or lostColor for the highlighted ending; reset to false together with
	/// selectedIndex.
	/// </summary>
	public static bool hasWon;

	#endregion Fields

	#region Methods

	void Start()
	{
		stringFormatter = new StringFormatter();

		Stats stats = Persistence.LoadStats();

		maxFloorReached.text = stats.maxFloorReached.ToString();
		maxDamagePerTurnText.text = stats.maxDamagePerTurn.ToString();
		maxKillsPerTurnText.text = stats.maxKillsPerTurn.ToString();
		totalKillsText.text = stats.totalKills.ToString();

		List<Stats.Ending> endings = stats.endings;
		RemoveChildren(endingContentRoot);
		// Labels start at 1 and the counter is post-incremented, so at the selection check
		// endingNumber - 2 is the ending's zero-based index; e.g. the first ending gets label 1,
		// the counter becomes 2, and 2 - 2 = 0.
		int endingNumber = 1;
		foreach (Stats.Ending ending in endings)
		{
			Ending newEnding = Instantiate(endingPrefab, Vector3.zero, Quaternion.identity).GetComponent<Ending>();
			newEnding.transform.SetParent(endingContentRoot, false);
			newEnding.number.text = "" + endingNumber++;
			YokaiEntry yokai = YokaiIndex.yokai[ending.yokaiIndex];
			newEnding.icon.sprite = yokai.icon;
			newEnding.nickname.text = ending.nickname;
			newEnding.comments.text = ending.score + " points\n";
			newEnding.comments.text += ending.result;
			newEnding.date.text = ending.date;

			if (endingNumber - 2 == selectedIndex)
			{
				newEnding.SetSelected(hasWon);
			}
		}
		// The selection is consumed only when at least one ending exists; the scroll runs after
		// the loop, once every ending item has been created.
		if (endings.Count == 0)
			endingsEmptyPaneMessage.SetActive(true);
		else if (selectedIndex >= 0)
		{
			endingsScrollViewExtension.ScrollToItem(selectedIndex);
			selectedIndex = -1;
			hasWon = false;
		}

		if (hasPlayed)
		{
			hasPlayed = false;
			handledRetry = false;
			retryButton.gameObject.SetActive(true);
		}

		// Initialise contents
		endingsToggle.SetUpToggled();

		RemoveChildren(creaturesVanquishedGrid.transform);
		// Each Vector2is pairs an index in x with a count in y; for creatures, x indexes
		// YokaiIndex.yokai, and only yokai that count as kills get a tile.
		foreach (Vector2is creatures in stats.creaturesVanquished)
		{
			YokaiEntry yokai = YokaiIndex.yokai[creatures.x];
			if (yokai.countsAsKill)
			{
				GridItem creatureVanquished = Instantiate(gridItemPrefab, Vector3.zero, Quaternion.identity).GetComponent<GridItem>();
				creatureVanquished.transform.SetParent(creaturesVanquishedGrid.transform, false);
				creatureVanquished.icon.sprite = yokai.icon;
				creatureVanquished.number.text = stringFormatter.NumberToKs(creatures.y);
				// A zero count still gets a tile, drawn with lockedItemMaterial and
				// lockedItemColor.
				if (creatures.y == 0)
				{
					creatureVanquished.icon.material = lockedItemMaterial;
					creatureVanquished.icon.color = lockedItemColor;
				}
			}
		}
		RemoveChildren(foodConsumedGrid.transform);
		foreach (Vector2is food in stats.foodConsumed)
		{
			GridItem foodConsumed = Instantiate(gridItemPrefab, Vector3.zero, Quaternion.identity).GetComponent<GridItem>();
			foodConsumed.transform.SetParent(foodConsumedGrid.transform, false);
			// For the item grids, x is looked up through ItemIndex.GetEntry rather than used as an
			// array index.
			ItemEntry itemEntry = ItemIndex.GetEntry(food.x);
			foodConsumed.icon.sprite = itemEntry.icon;
			foodConsumed.number.text = stringFormatter.NumberToKs(food.y);
			if (food.y == 0)
			{
				foodConsumed.icon.material = lockedItemMaterial;
				foodConsumed.icon.color = lockedItemColor;
			}
		}
		RemoveChildren(corpsesConsumedGrid.transform);
		foreach (Vector2is corpses in stats.corpsesConsumed)
		{
			GridItem corpseConsumed = Instantiate(gridItemPrefab, Vector3.zero, Quaternion.identity).GetComponent<GridItem>();
			corpseConsumed.transform.SetParent(corpsesConsumedGrid.transform, false);
			ItemEntry itemEntry = ItemIndex.GetEntry(corpses.x);
			corpseConsumed.icon.sprite = itemEntry.icon;
			corpseConsumed.number.text = stringFormatter.NumberToKs(corpses.y);
			if (corpses.y == 0)
			{
				corpseConsumed.icon.material = lockedItemMaterial;
				corpseConsumed.icon.color = lockedItemColor;
			}
		}
		// corpsesBuried and sakeEnjoyed are single numbers rather than grids.
		corpsesBuriedText.text = stats.corpsesBuried.ToString();
		
		RemoveChildren(powdersConsumedGrid.transform);
		foreach (Vector2is powders in stats.powdersConsumed)
		{
			GridItem powderConsumed = Instantiate(gridItemPrefab, Vector3.zero, Quaternion.identity).GetComponent<GridItem>();
			powderConsumed.transform.SetParent(powdersConsumedGrid.transform, false);
			ItemEntry itemEntry = ItemIndex.GetEntry(powders.x);
			powderConsumed.icon.sprite = itemEntry.icon;
			powderConsumed.number.text = stringFormatter.NumberToKs(powders.y);
			if (powders.y == 0)
			{
				powderConsumed.icon.material = lockedItemMaterial;
				powderConsumed.icon.color = lockedItemColor;
			}
		}
		sakeEnjoyedText.text = stats.sakeEnjoyed.ToString();
		
		RemoveChildren(amuletsCollectedGrid.transform);
		foreach (Vector2is amulets in stats.amuletsCollected)
		{
			GridItem amuletCollected = Instantiate(gridItemPrefab, Vector3.zero, Quaternion.identity).GetComponent<GridItem>();
			amuletCollected.transform.SetParent(amuletsCollectedGrid.transform, false);
			ItemEntry itemEntry = ItemIndex.GetEntry(amulets.x);
			amuletCollected.icon.sprite = itemEntry.icon;
			amuletCollected.number.text = stringFormatter.NumberToKs(amulets.y);
			if (amulets.y == 0)
			{
				amuletCollected.icon.material = lockedItemMaterial;
				amuletCollected.icon.color = lockedItemColor;
			}
		}
	}

	void RemoveChildren(Transform paneTransform)
	{
		if (paneTransform.childCount > 0)
		{
			for(int i = paneTransform.childCount-1; i >= 0; i--)
			{
				// for each child...
				Destroy(paneTransform.GetChild(i).gameObject);
			}
			// Destroy is deferred to the end of the frame; detaching removes the children from the
			// pane right away, so the items added afterwards in Start are its only children.
			paneTransform.DetachChildren();
		}
	}

	/// <summary>
	/// Returns count random endings with scores from 100 to 9999, a possibly empty prefix of one
	/// name as the nickname, one of four result texts and a random date formatted yyyy/MM/dd; the
	/// integer Random.Range excludes its upper bound.
	/// </summary>
	List<Stats.Ending> GenerateFakeRecords(int count)
	{
        List<Stats.Ending> result = new List<Stats.Ending>();
		string[] endingStrings = { "summoned yokai", "killed on level 7", "starved on level 3", "gave up on level 1" };
		string yokaiName = "Chochin Obake";
		for (int i = 0; i < count; i++)
		{
			result.Add(new Stats.Ending(UnityEngine.Random.Range(100, 10000),
										UnityEngine.Random.Range(0, 22), // we know there is 22 yokai
										yokaiName.Substring(0, UnityEngine.Random.Range(0, yokaiName.Length + 1)), // chop up for more randomness
										UnityEngine.Random.Range(1, 12),
										endingStrings[UnityEngine.Random.Range(0, endingStrings.Length)],
										RandomDay().ToString("yyyy/MM/dd")));
		}
		return result;
	}

	/// <summary>
	/// Random.Range(0, range) excludes range, so the date runs from the fixed start day up to
	/// yesterday and is never today.
	/// </summary>
	DateTime RandomDay()
	{
		DateTime start = new DateTime(1995, 1, 1);
		int range = (DateTime.Today - start).Days;
		return start.AddDays(UnityEngine.Random.Range(0, range));
	}

	/// <summary>
	/// "back" loads the title scene asynchronously on every press, while "retry" goes through
	/// LoadingScreen at most once per visit because of handledRetry.
	/// </summary>
	public void HandleButton(string action)
    {
        switch (action)
        {
            case "back":
				// Return to title menu
				SceneManager.LoadSceneAsync("TitleMenu");
                break;
			case "retry":
				// New game, starting at the intro.
				if (!handledRetry)
				{
					handledRetry = true;
					LoadingScreen.LoadLevel("InGameScene");
				}
                break;
        }
    }

	#endregion Methods
}
