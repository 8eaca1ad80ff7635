/*
 * Checks each frame for a child named after this object plus " Input Caret", sets that child's
 * pivot to (fixX, fixY) once it appears, then does nothing more.
 */
using UnityEngine;

public class CaretFixer : MonoBehaviour {
	bool needsFixing;

	public float fixX = 0.5f, fixY = 0.3f;

	void Start() {
		needsFixing = true;
	}

	void Update() {
		if (needsFixing) {
			Transform caret = transform.FindChild(name + " Input Caret");
			if (caret == null) {
				return;
			}
			caret.GetComponent<RectTransform>().pivot = new Vector2(fixX, fixY);
			needsFixing = false;
		}
	}
}
