/*
 * Animates the children of a RectTransform between a collapsed stack and an unfolded row, resizing
 * the container to fit. The public calls set STATE_CHANGING and start a coroutine that repositions
 * the children at each step, then sets size and state and fires collapsed or unfolded. Refresh
 * applies the current state's final layout at once.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections;

public class Collapser : MonoBehaviour {
	/// <summary>
	/// Read only in Awake to choose the starting state.
	/// </summary>
	public bool isCollapsed = true;
	public AnimationCurve collapseCurve = AnimationCurve.Linear(0, 0, 1, 1);
	public float collapseTime;
	public float collapseSteps;
	public int collapsedDx;
	public int collapsedDy;
	public int collapsedItemLimit;
	public UnityEvent collapsed;
	public AnimationCurve unfoldCurve = AnimationCurve.Linear(0, 0, 1, 1);
	public float unfoldTime;
	public int unfoldSteps;
	public int unfoldDx;
	public int unfoldDy;
	public UnityEvent unfolded;

	public static int STATE_COLLAPSED = 0, STATE_UNFOLDED = 1, STATE_CHANGING = 2;

	Transform cachedTransform;
	RectTransform rectTransform;
	Vector2 originalSize;
	int state;
	
	void Awake () {
		cachedTransform = transform;
		rectTransform = GetComponent<RectTransform>();
		originalSize = rectTransform.sizeDelta;
		if (isCollapsed) {
			state = STATE_COLLAPSED;
		} else {
			state = STATE_UNFOLDED;
		}
	}
	
	public void UnfoldAnimated () {
		// Calls during an animation, in the target state, or with fewer than two children are
		// ignored and leave the state as it is.
		if (state == STATE_CHANGING || state == STATE_UNFOLDED || cachedTransform.childCount < 2) {
			return;
		}
		state = STATE_CHANGING;
		StartCoroutine(UnfoldCoroutine());
	}
	
	public void CollapseAnimated() {
		if (state == STATE_CHANGING || state == STATE_COLLAPSED || cachedTransform.childCount < 2) {
			return;
		}
		state = STATE_CHANGING;
		StartCoroutine(CollapseCoroutine());
	}

	void Unfold(float part) {
		int j = 1;
		// The last child stays put; earlier children move out one offset further each, e.g. three
		// children with unfoldDx 40 and part 1 put child 1 at x 40 and child 0 at x 80.
		for (int i=cachedTransform.childCount-2 ; i>=0 ; i--) {
			Vector2 position = new Vector2(unfoldDx * j * part, unfoldDy * j * part);
			cachedTransform.GetChild(i).GetComponent<RectTransform>().anchoredPosition = position;
			j++;
		}
	}

	IEnumerator UnfoldCoroutine() {
		float timePerStep = unfoldTime / unfoldSteps;
		int childCount = cachedTransform.childCount;
		for (int step=0 ; step <= unfoldSteps ; step++) {
			Unfold(unfoldCurve.Evaluate((float)step / unfoldSteps));
			yield return new WaitForSeconds(timePerStep);
		}
		// The container grows by one offset per extra child, e.g. 3 children and unfoldDx -40 add
		// 80 to the width.
		rectTransform.sizeDelta = new Vector2(originalSize.x + Mathf.Abs(unfoldDx * (childCount - 1)), originalSize.y + Mathf.Abs(unfoldDy * (childCount - 1)));
		state = STATE_UNFOLDED;
		unfolded.Invoke();
	}
	
	void Collapse(float part) {
		int j = 0;
		for (int i=cachedTransform.childCount-1 ; i>=0 ; i--) {
			Vector2 position = Vector2.zero;
			// Counting from the last child at j = 0, only collapsedItemLimit children get offsets
			// and the rest sit at zero, e.g. limit 2 and collapsedDx 4 put child 2 at 0, child 1
			// at 4, child 0 at 0.
			if (j < collapsedItemLimit) {
				position = new Vector2(collapsedDx * j * part, collapsedDy * j * part);
				j++;
			}
			cachedTransform.GetChild(i).GetComponent<RectTransform>().anchoredPosition = position;
		}
	}

	IEnumerator CollapseCoroutine() {
		float timePerStep = collapseTime / collapseSteps;
		for (int step=0 ; step <= collapseSteps ; step++) {
			Collapse(collapseCurve.Evaluate(step / collapseSteps));
			yield return new WaitForSeconds(timePerStep);
		}
		rectTransform.sizeDelta = originalSize;
		state = STATE_COLLAPSED;
		collapsed.Invoke();
	}
	
	public void Refresh() {
		int childCount = cachedTransform.childCount;
		// Any state other than collapsed, STATE_CHANGING included, gets the unfolded layout.
		if (state == STATE_COLLAPSED) {
			Collapse(1);
			rectTransform.sizeDelta = originalSize;
			collapsed.Invoke();
		} else {
			Unfold(1);
			rectTransform.sizeDelta = new Vector2(originalSize.x + Mathf.Abs(unfoldDx * (childCount - 1)), originalSize.y + Mathf.Abs(unfoldDy * (childCount - 1)));
			unfolded.Invoke();
		}
	}
	
	public Vector2 NextItemPosition() {
		return Vector2.zero;
	}
}
