using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// A white flash over the screen when the intro changes the interface ("flash"): the Image on
/// the same object takes its alpha from the curve over time, from 0 to 1 of the curve's time.
/// </summary>
public class ScreenFlash : MonoBehaviour {
	public AnimationCurve curve;
	public float time;
	public int steps;

	Image image;

	void Awake() {
		image = GetComponent<Image>();
	}

	void OnEnable() {
		EventManager.StartListeningNoArgs("flash", Flash);
	}

	void OnDisable() {
		EventManager.StopListeningNoArgs("flash", Flash);
	}

	void Flash() {
		StartCoroutine(FlashCoroutine());
	}

	IEnumerator FlashCoroutine() {
		for (int step = 0; step <= steps; step++) {
			image.color = new Color(image.color.r, image.color.g, image.color.b, curve.Evaluate((float)step / steps));
			yield return new WaitForSeconds(time / steps);
		}
	}
}
