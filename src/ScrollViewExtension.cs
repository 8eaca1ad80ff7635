using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// Scrolls the ScrollRect on the same object so that the n-th row of its content comes into view.
/// Rows are taken as equally tall, so the first row is the top of the list and the last the
/// bottom.
/// </summary>
public class ScrollViewExtension : MonoBehaviour {

	public void ScrollToItem (int index) {
		StartCoroutine(ScrollToItemCoroutine(index));
	}

	IEnumerator ScrollToItemCoroutine (int index) {
		// Rows added this frame are laid out only at its end, so the scroll waits for that.
		yield return new WaitForEndOfFrame();
		ScrollRect scrollRect = GetComponent<ScrollRect>();
		int count = scrollRect.content.childCount;
		// A vertical position of 1 is the top of the content and 0 the bottom.
		float y = 1f;
		if (count > 1) {
			y = 1f - Mathf.Clamp01((float)index / (count - 1));
		}
		scrollRect.normalizedPosition = new Vector2(scrollRect.normalizedPosition.x, y);
	}
}
