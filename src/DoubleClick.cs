/*
 * Fires onDoubleClick when a pointer release comes less than clickInterval after the previous one;
 * a third quick click fires again, e.g. clicks at 1.0, 1.2 and 1.4 with interval 0.3 fire twice.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class DoubleClick : MonoBehaviour, IPointerDownHandler, IPointerUpHandler {
	public UnityEvent onDoubleClick;
	public float clickInterval;
	public bool blocked;

	float lastClickTime = -100f;

	#region IPointerDownHandler implementation
	/// <summary>
	/// Unity sends pointer-up only to an object that handled pointer-down, so this empty handler is
	/// needed.
	/// </summary>
	public void OnPointerDown (PointerEventData eventData) {
	}
	#endregion
	#region IPointerUpHandler implementation
	public void OnPointerUp (PointerEventData eventData) {
		if (blocked) { return; }
		float time = eventData.clickTime;
		if (time - lastClickTime < clickInterval) {
			onDoubleClick.Invoke();
		}
		lastClickTime = time;
	}
	#endregion
}
