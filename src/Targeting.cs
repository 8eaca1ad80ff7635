using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The targeting drawer of one side of the screen. It opens on a power's request (the
/// TargetingPart.TARGETING_EVENT), shows the aim on the map through the request's mode and
/// answers the TargetingPart with the chosen trajectory, or cancels. While it is open the pad
/// beside it moves the aim instead of the player: the axes and the pad's arrows move the cursor,
/// Rest confirms and Cancel gives up; the drawer's buttons confirm, cancel or jump to the next
/// target. Like Cancelling, it shows itself with PutOn(false) and hides with PutOn(true).
/// </summary>
public class Targeting : MonoBehaviour {
	/// <summary>
	/// Sprite object put on each tile of the trajectory.
	/// </summary>
	public GameObject trajectoryMark;
	/// <summary>
	/// Sprite object put on the tiles aimed at but not reached.
	/// </summary>
	public GameObject secondaryMark;
	/// <summary>
	/// The pad on screen with this drawer; it stops walking the player while the drawer is open.
	/// </summary>
	public DirectionalPad directionalPad;

	[HideInInspector]
	public bool isActive;

	private ITargetMode mode;
	private TargetingPart part;

	private Vector2 heldDirection;
	private float moveWait;

	void OnEnable() {
		EventManager.StartListening(TargetingPart.TARGETING_EVENT, TargetingListener);
	}

	void OnDisable() {
		EventManager.StopListening(TargetingPart.TARGETING_EVENT, TargetingListener);
	}

	void TargetingListener(Dictionary<string, object> request) {
		part = (TargetingPart)request[TargetingPart.PART_KEY];
		mode = TargetMode.Make(request, this);
		mode.DrawTrajectory();
		isActive = true;

		// A direction already held (the key that chose the power, a walk) moves nothing until it
		// is released.
		heldDirection = AxesDirection();
		moveWait = float.MaxValue;

		directionalPad.disableInput = true;
		SendMessage("PutOn", false);
	}

	/// <summary>
	/// true answers the power with the trajectory; if it refuses the target the drawer stays open.
	/// false gives up aiming.
	/// </summary>
	public void ConfirmTarget(bool confirmed) {
		if (!isActive) {
			return;
		}
		if (confirmed) {
			if (!part.Select(mode.GetTrajectory())) {
				return;
			}
		} else {
			part.Cancel();
		}
		Close();
	}

	/// <summary>
	/// For the drawer's buttons: 1 the next target, -1 the previous one.
	/// </summary>
	public void NextTarget(int direction) {
		if (isActive) {
			mode.NextTarget(direction);
		}
	}

	/// <summary>
	/// For the pad's arrows, with the pad's direction codes ("n", "e", "s", "w").
	/// </summary>
	public void MoveInDirection(string dir) {
		if (!isActive) {
			return;
		}
		switch (dir) {
			case "n":
				mode.MoveCursor(0, 1);
				break;
			case "e":
				mode.MoveCursor(1, 0);
				break;
			case "s":
				mode.MoveCursor(0, -1);
				break;
			case "w":
				mode.MoveCursor(-1, 0);
				break;
		}
	}

	void Update() {
		if (!isActive) {
			return;
		}
		mode.Update(Time.deltaTime);

		if (Input.GetButtonDown("Cancel")) {
			ConfirmTarget(false);
			return;
		}
		if (Input.GetButtonDown("Rest")) {
			ConfirmTarget(true);
			return;
		}

		// A direction moves the aim once when pressed, then again each time the mode's delay has
		// passed while it is held.
		Vector2 direction = AxesDirection();
		if (direction == Vector2.zero) {
			heldDirection = direction;
			moveWait = 0f;
		} else if (direction != heldDirection) {
			heldDirection = direction;
			moveWait = mode.MoveCursor((int)direction.x, (int)direction.y);
		} else {
			moveWait -= Time.deltaTime;
			if (moveWait <= 0f) {
				moveWait = mode.MoveCursor((int)direction.x, (int)direction.y);
			}
		}
	}

	/// <summary>
	/// The axes as one of the four directions, horizontal first as on the pad.
	/// </summary>
	private Vector2 AxesDirection() {
		int horizontal = (int)Input.GetAxisRaw("Horizontal");
		int vertical = (int)Input.GetAxisRaw("Vertical");
		if (horizontal != 0) {
			vertical = 0;
		}
		return new Vector2(horizontal, vertical);
	}

	private void Close() {
		isActive = false;
		mode.Clear();
		mode = null;
		part = null;

		// Pad taps made while aiming are dropped, so they do not walk the player afterwards.
		directionalPad.StopMovement();
		directionalPad.disableInput = false;
		SendMessage("PutOn", true);
	}
}
