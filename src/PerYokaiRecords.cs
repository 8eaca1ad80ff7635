/*
 * Builds a grid of yokai buttons and, for the selected yokai, lists its all-time records
 * downloaded from the service GlobalRanking uses. Start lays out one button per YokaiIndex.yokai
 * entry and shows an initial yokai. ShowInfo updates every button's look and the name label, then
 * starts GetRecords, which fills recordsRoot. buttonImages and buttonAnimators are indexed like
 * YokaiIndex.yokai, and currentIndex stops a repeat click from reloading the same list.
 */
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;

public class PerYokaiRecords : MonoBehaviour
{
	#region Fields

	public GameObject listItem;

	public Text yokaiName;

	public int entriesPerRaw;
	public int margin;
	public Color inactiveColour;
	public Color activeColour;

	public Material lockedMaterial;
	public Color lockedColor;
	public string lockedText;

	public Transform recordsRoot;
	public GameObject recordPrefab;

	public Text emptyMessage;
	/// <summary>
	/// GlobalRanking also uses these as its loading and empty texts.
	/// </summary>
	public static string NOW_LOADING = "NOW LOADING...";
	public static string EMPTY = "NOTHING HERE YET";

	public GameObject scrollbar;

	List<Image> buttonImages;
	List<Animator> buttonAnimators;

	int currentIndex;

	#endregion Fields

	void Start()
	{
		RemoveChildren(transform);

		int yokaiCount = YokaiIndex.yokai.Length;

		buttonImages = new List<Image>();
		buttonAnimators = new List<Animator>();

		// The first choice is a yokai that has been played, is playable and is unlocked; failing
		// that, the second loop takes the first unlocked one.
		int initIndex = -1;
		YokaiEntry yokai;
		for (int i = 0; i < yokaiCount; i++)
		{
			yokai = YokaiIndex.yokai[i];
			if(yokai.playedPreviously && yokai.playable && yokai.state == YokaiEntry.State.Unlocked)
			{
				// this yokai has played and is visible to the player
				initIndex = i;
				break;
			}
		}
		
		int entryCounter = 0;
		for (int i = 0; i < yokaiCount; i++)
		{
			yokai = YokaiIndex.yokai[i];

			GameObject yokaiListItem = Instantiate(listItem, Vector3.zero, Quaternion.identity);
			yokaiListItem.transform.SetParent(transform, false);
			Image buttonImage = yokaiListItem.GetComponent<Image>();
			buttonImage.sprite = yokai.icon;
			buttonImages.Add(buttonImage);
			// A fresh copy per iteration is needed because the lambda would otherwise capture the
			// shared loop variable, and every button would see its final value.
			int index = i;
			yokaiListItem.GetComponent<Button>().onClick.AddListener(() => {
				ShowInfo(index);
			});

			RectTransform rt = yokaiListItem.GetComponent<RectTransform>();
			// Tiles sit on a 40-unit step plus margin; e.g. with entriesPerRaw 5 and margin 8,
			// entry 7 lands at column 2, row 1, which is (96, -48).
			int xPos = entryCounter % entriesPerRaw;
			int yPos = entryCounter / entriesPerRaw;
			rt.anchoredPosition = new Vector2(xPos * (40 + margin), yPos * -(40 + margin));

			Animator runtimeAnimator = yokaiListItem.GetComponent<Animator>();
			runtimeAnimator.runtimeAnimatorController = yokai.controller;
			buttonAnimators.Add(runtimeAnimator);

			if (yokai.state == YokaiEntry.State.Locked)
			{
				// invisible to the player
				runtimeAnimator.enabled = false;
				buttonImage.material = lockedMaterial;
				buttonImage.color = lockedColor;
			} 
			else if (initIndex == -1 && yokai.state == YokaiEntry.State.Unlocked)
			{
				// visible to the player
				initIndex = i;
			}

			entryCounter++;
			
			// this yokai is never playable
			if (!yokai.playable) {
				// Undoing the increment lets the next playable yokai take this slot, so hidden
				// buttons leave no gap in the grid.
				yokaiListItem.SetActive(false);
				entryCounter--;
			}
		}

		yokaiName.text = lockedText;
		RemoveChildren(recordsRoot);
		emptyMessage.gameObject.SetActive(true);
		if (initIndex == -1)
		{
			emptyMessage.text = EMPTY;
		}
		else {
			emptyMessage.text = NOW_LOADING;
		}

		// Finally, show an initial list
		currentIndex = -1;
		// Starting currentIndex at -1 makes any real initIndex differ from it; when initIndex is
		// also -1, ShowInfo returns at once and the empty text stays.
		ShowInfo(initIndex);
	}

	void ShowInfo(int index)
	{
		// don't do anything if this yokai is currently displayed
		if (index == currentIndex)
			return;
		currentIndex = index;

		// set up display for current yokai
		scrollbar.SetActive(false);
		RemoveChildren(recordsRoot);
		emptyMessage.gameObject.SetActive(true);

		for (int i = 0; i < buttonImages.Count; i++)
		{
			YokaiEntry yokai = YokaiIndex.yokai[i];
			if (i == index)
			{
				if (yokai.state == YokaiEntry.State.Unlocked)
				{
					// visible to player
					buttonAnimators[i].enabled = true;
					buttonImages[i].color = activeColour;
					yokaiName.text = yokai.yokaiName;
					emptyMessage.text = NOW_LOADING;
					// A download still under way for the yokai shown before is dropped.
					StopAllCoroutines();
					StartCoroutine(GetRecords("&yid=" + yokai.yokaiIndex));
				}
				else if (yokai.state == YokaiEntry.State.Locked)
				{
					// yokai info exists but hidden
					buttonAnimators[i].enabled = true;
					// A locked button keeps its locked material; only its animator is turned on.
					yokaiName.text = lockedText;
					emptyMessage.text = EMPTY;
				}
			}
			else
			{
				// Every other button has its animator stopped, and unlocked ones get the inactive
				// colour and their icon back.
				buttonAnimators[i].enabled = false;
				if (yokai.state == YokaiEntry.State.Unlocked)
				{
					buttonImages[i].color = inactiveColour;
					buttonImages[i].sprite = yokai.icon;
				}
			}
		}
	}

	IEnumerator GetRecords(string yokaiQuery)
	{
		// The yokai filter is appended to the all-time query as an extra parameter.
		UnityWebRequest www = UnityWebRequest.Get(GlobalRanking.GET_RECORDS_URI + GlobalRanking.ALL_TIME_SCORES_PARAM + yokaiQuery);
		yield return www.Send();

		// The scrollbar stays hidden from ShowInfo until a response arrives.
		scrollbar.SetActive(true);

		if (www.isError)
		{
			Debug.Log(www.error);
			emptyMessage.text = EMPTY;
		}
		else
		{
			// Resets the list's scroll to the top before the new items are added.
			recordsRoot.localPosition = Vector3.zero;
			string[] records = www.downloadHandler.text.Split(GlobalRanking.RECORD_SEPARATOR);
			int number = 1;
			foreach (string record in records)
			{
				if (record.Equals(string.Empty))
				{
					// we're at the end
					break;
				}
				// Uses the same line format as GlobalRanking; the yokai index in the first field
				// is not read, since the list covers one yokai.
				string[] fields = record.Split(GlobalRanking.FIELD_SEPARATOR);
				Record newRecord = Instantiate(recordPrefab, Vector3.zero, Quaternion.identity).GetComponent<Record>();
				newRecord.transform.SetParent(recordsRoot, false);
				newRecord.number.text = "" + number++;
				newRecord.comment.text = fields[1].Replace("|", "ō") + "\n";
				newRecord.comment.text += fields[2] + " points";
			}

			if (records.Length > 0 && !records[0].Equals(string.Empty))
			{
				// success!
				emptyMessage.gameObject.SetActive(false);
			}
			else {
				emptyMessage.text = EMPTY;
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
			// Detaching empties the transform at once, because Destroy only completes at the end
			// of the frame.
			paneTransform.DetachChildren();
		}
	}
}
