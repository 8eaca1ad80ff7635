using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows the icons of a monster's status effects in a row above it. The player's effects are shown
/// in the HUD instead, so Game removes this component from the player's body.
/// </summary>
public class ActiveEffectsDrawer : MonoBehaviour {
	/// <summary>
	/// Where the row starts, local to the creature.
	/// </summary>
	public Vector3 iconsPosition = new Vector3(-0.25f, 0.4f, 0f);
	public float iconSpacing = 0.25f;
	public int sortingOrder;

	private ActiveEffects activeEffects;
	private GameObject iconRow;
	private List<SpriteRenderer> icons = new List<SpriteRenderer>();

	void Awake() {
		iconRow = new GameObject("effect icons");
		iconRow.transform.SetParent(transform, false);
		iconRow.transform.localPosition = iconsPosition;
		// Hidden until the first field of view update says the creature is seen.
		iconRow.SetActive(false);
	}

	void Start() {
		activeEffects = GetComponent<ActiveEffects>();
		activeEffects.changedEvent.AddListener(OnEffectsChanged);
		OnEffectsChanged(activeEffects.GetStatusEffects());
	}

	void OnEffectsChanged(List<StatusEffect> effects) {
		// Renderers are kept and reused; the ones not needed are switched off.
		while (icons.Count < effects.Count) {
			GameObject icon = new GameObject("effect icon");
			icon.transform.SetParent(iconRow.transform, false);
			icon.transform.localPosition = new Vector3(icons.Count * iconSpacing, 0f, 0f);
			SpriteRenderer iconRenderer = icon.AddComponent<SpriteRenderer>();
			iconRenderer.sortingOrder = sortingOrder;
			icons.Add(iconRenderer);
		}
		for (int i = 0; i < icons.Count; i++) {
			if (i < effects.Count) {
				icons[i].sprite = effects[i].icon;
				icons[i].enabled = true;
			} else {
				icons[i].enabled = false;
			}
		}
	}

	public void OnVisibilityChanged(bool visible) {
		iconRow.SetActive(visible);
	}

	void OnDestroy() {
		if (activeEffects != null) {
			activeEffects.changedEvent.RemoveListener(OnEffectsChanged);
		}
		Destroy(iconRow);
	}
}
