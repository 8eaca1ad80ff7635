/*
 * One level marker whose color shows empty, filled or selected; a click reports its level through
 * onClicked.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class AbilityLevelButton : MonoBehaviour {
	[System.Serializable]
	public class LevelSelectedEvent : UnityEvent<int> {}
	
	public int level;
	public Color selectedColor;
	public Color filledColor;
	public Color emptyColor;
	public LevelSelectedEvent onClicked;
	
	bool isEmpty;
	Image image;
	
	void Start () {
		image = GetComponent<Image>();
	}
	
	public void SetEmpty(bool empty) {
		isEmpty = empty;
		image.color = empty ? emptyColor : filledColor;
	}
	
	public void SetSelected(bool selected) {
		if (selected) {
			image.color = selectedColor;
		} else {
			// Unselecting falls back to the state last given to SetEmpty.
			image.color = isEmpty ? emptyColor : filledColor;
		}
	}
	
	public void ProcessClick() {
		// Feedback plays only if the marker is not already selected; SendMessage reaches
		// InvokeStaticFeedback on components of this object, e.g. AudioFeedback.
		if (image.color != selectedColor) {
			SendMessage("InvokeStaticFeedback");
		}
		onClicked.Invoke(level);
	}
}
