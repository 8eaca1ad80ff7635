using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The finger icon of the tutorial demos. Tutorial places and moves it through rectTransform;
/// Press and Release swap the sprite between a finger touching the screen and one lifted.
/// </summary>
public class TouchIcon : MonoBehaviour {
	public Sprite pressedSprite;
	public Sprite releasedSprite;

	[HideInInspector]
	public RectTransform rectTransform;

	Image image;

	void Awake () {
		rectTransform = GetComponent<RectTransform>();
		image = GetComponent<Image>();
	}

	public void Press () {
		image.sprite = pressedSprite;
	}

	public void Release () {
		image.sprite = releasedSprite;
	}
}
