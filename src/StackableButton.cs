using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds the parts of one drawer button that CollapsibleDrawer and StaticDrawer fill in, and hands
/// the sideways flicks that reach this button to its transfer.
/// </summary>
public class StackableButton : MonoBehaviour {
	public Button button;
	public Image icon;
	public LongPress longPress;
	public FlickSubscriber flickSubscriber;
	public Transfer transfer;

	void Awake () {
		// The drawer passes on only the sideways flick that points at the other box, so either
		// direction arriving here means "move this item across".
		flickSubscriber.onFlickLeft.AddListener(transfer.Commence);
		flickSubscriber.onFlickRight.AddListener(transfer.Commence);
	}
}
