using UnityEngine;

/// <summary>
/// Hides a panel without deactivating it: while the hat is on, the panel's CanvasGroup is
/// transparent and lets taps through.
/// </summary>
[RequireComponent(typeof(CanvasGroup))]
public class InvisibleHat : MonoBehaviour
{
	public bool isOn;

	private CanvasGroup canvasGroup;

	void Awake() {
		canvasGroup = GetComponent<CanvasGroup>();
		Apply();
	}

	public void Toggle() {
		isOn = !isOn;
		Apply();
	}

	private void Apply() {
		canvasGroup.alpha = isOn ? 0f : 1f;
		canvasGroup.interactable = !isOn;
		canvasGroup.blocksRaycasts = !isOn;
	}
}
