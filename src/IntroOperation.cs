using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections;

/// <summary>
/// One line of the intro's operation panel (init, scan, capture). It appears after a delay,
/// counts its progress up to 100% over duration, then shows doneText and fires onComplete, which
/// starts the next operation or, after the last one, the eyeballs. ClearCoroutine fades it away.
/// Needs a CanvasGroup on the same object.
/// </summary>
public class IntroOperation : MonoBehaviour {
	public Text progressText;
	public string doneText;
	public float duration;
	public int steps;
	public float clearTime;
	public int clearSteps;
	public UnityEvent onComplete;

	CanvasGroup canvasGroup;

	void Awake () {
		canvasGroup = GetComponent<CanvasGroup>();
		// Hidden until commenced.
		canvasGroup.alpha = 0;
		progressText.text = string.Empty;
	}

	public void Commence (float delay) {
		StartCoroutine(CommenceCoroutine(delay));
	}

	IEnumerator CommenceCoroutine (float delay) {
		yield return new WaitForSeconds(delay);
		canvasGroup.alpha = 1;
		float timePerStep = duration / steps;
		// Runs steps + 1 times, so both 0% and 100% are shown.
		for (int step = 0; step <= steps; step++) {
			progressText.text = Mathf.RoundToInt(100f * step / steps) + "%";
			yield return new WaitForSeconds(timePerStep);
		}
		progressText.text = doneText;
		onComplete.Invoke();
	}

	public IEnumerator ClearCoroutine () {
		float startAlpha = canvasGroup.alpha;
		float timePerStep = clearTime / clearSteps;
		for (int step = 1; step <= clearSteps; step++) {
			canvasGroup.alpha = startAlpha * (1f - (float)step / clearSteps);
			yield return new WaitForSeconds(timePerStep);
		}
		progressText.text = string.Empty;
	}
}
