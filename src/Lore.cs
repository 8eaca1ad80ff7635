/*
 * Switches the yokai detail panel between the art and the lore transcript, and refreshes both from
 * each yokai info event.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class Lore : MonoBehaviour
{
	public Button loreButton;
	public GameObject artButton;
	public GameObject transcriptButton;
	public Image art;
	public GameObject transcriptScrollView;
	public RectTransform transcriptContent;
	public Text transcript;

	private bool showingArt;

	public void Show()
	{
		// Starting from false means the toggle below always opens on the art view.
		showingArt = false;
		ToggleTranscriptArt();
	}

	public void ToggleTranscriptArt()
	{
		showingArt = !showingArt;
		artButton.SetActive(!showingArt);
		art.gameObject.SetActive(showingArt);
		transcriptButton.SetActive(showingArt);
		transcriptScrollView.SetActive(!showingArt);
		// Puts the transcript content back at its start position on every switch.
		transcriptContent.localPosition = Vector3.zero;
	}

	private void OnEnable()
	{
        EventManager.StartListening("yokai info", UpdateInfo);
	}

	private void OnDisable()
	{
        EventManager.StopListening("yokai info", UpdateInfo);
	}
	
	private void UpdateInfo(Dictionary<string, object> dict)
	{
		int index = (int)dict["index"];
		YokaiEntry yokai = YokaiIndex.yokai[index];
		// Only Unlocked enables the lore button; Locked and Freed entries leave it disabled.
		loreButton.interactable = (yokai.state == YokaiEntry.State.Unlocked);
    	art.sprite = yokai.art;
		transcript.text = yokai.lore1 + "\n\n" + yokai.lore2 + "\n\n" + yokai.lore3;
	}
}
