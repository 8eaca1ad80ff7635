/*
 * Turns keyboard axes, the Rest button and touch calls into WalkAction or RestAction objects,
 * sending at most one per frame as a "step game" event. Update checks them in order: keyboard
 * direction, Rest button, touch long-press walk, touch single step. Holding a direction or Rest
 * for walkModeDelay switches from one action per press to one per frame, and a "continuous action
 * interrupt" event stops such repeats until the input is released.
 */
using UnityEngine;

public class DirectionalPad : MonoBehaviour {
	public float stepDelay=0.1f, walkModeDelay=0.5f;
	
	public bool disableInput;

	IAction nextAction;

	Vector2 direction;
	float walkingModetimePile;
	bool movingReleased, isWalking, restingReleased;
	
	bool walkingInDirection, steppingInDirection;
	bool resting;
	Vector2 touchInputDirection;
	float restButtonTimer;

	bool isTouchInterrupted, isButtonRestInterrupted, isButtonWalkingInterrupted;
	
	void OnEnable() {
		EventManager.StartListeningNoArgs("continuous action interrupt", InterruptListener);
	}

	void OnDisable() {
		EventManager.StopListeningNoArgs("continuous action interrupt", InterruptListener);
	}

	/// <summary>
	/// Each flag is cleared by its own release: axes back to zero, Rest released, or StopMovement
	/// for touch.
	/// </summary>
	void InterruptListener() {
		isTouchInterrupted = true;
		isButtonWalkingInterrupted = isButtonRestInterrupted = true;
		walkingInDirection = steppingInDirection = false;
	}
	
	void Start () {
		restingReleased = true;
		restButtonTimer = 0;
	}
	
	void Update () {
		if (disableInput) { return; }
		
		float timeInterval = Time.deltaTime;
		
		int horizontalInput = (int)Input.GetAxisRaw("Horizontal");
		int verticalInput = (int)Input.GetAxisRaw("Vertical");
		if (horizontalInput == 0 && verticalInput == 0) {
			walkingModetimePile = 0;
			movingReleased = true;
			isWalking = false;
			isButtonWalkingInterrupted = false;
			direction = Vector2.zero;
		}
		
		if (Input.GetButtonUp("Rest")) {
			resting = false;
			restingReleased = true;
			restButtonTimer = 0;
		}
		if (Input.GetButton("Rest")) {
			restButtonTimer += timeInterval;
			// Rest held for walkModeDelay, 0.5 s by default, then sends a rest every frame.
			if (restButtonTimer >= walkModeDelay) {
				resting = true;
			}
		} else {
			isButtonRestInterrupted = false;
		}
		
		if (horizontalInput != 0 || verticalInput != 0) {
			// A diagonal becomes horizontal, e.g. up-right yields (1, 0).
			if (horizontalInput != 0) {
				verticalInput = 0;
			}
			Vector2 direction = new Vector2(horizontalInput, verticalInput);
			// Holding right sends one step on the first frame through the else branch, nothing
			// while walkingModetimePile grows, then a step every frame once it reaches
			// walkModeDelay.
			if (direction.Equals(this.direction)) {
				if (isButtonWalkingInterrupted) { return; }
				if (isWalking) {
					nextAction = new WalkAction(this.direction);
				} else {
					walkingModetimePile += timeInterval;
					if (walkingModetimePile >= walkModeDelay) {
						walkingModetimePile = 0f;
						isWalking = true;
						nextAction = new WalkAction(this.direction);
					} else if (movingReleased) {
						movingReleased = false;
						nextAction = new WalkAction(this.direction);
					}
				}
			} else {
				// A new direction, including the first press after a release, steps once at once
				// and restarts the timer.
				isWalking = false;
				movingReleased = false;
				this.direction = direction;
				walkingModetimePile = 0;
				nextAction = new WalkAction(this.direction);
			}
		} else if ((restingReleased || resting) && Input.GetButton("Rest")) {
			if (isButtonRestInterrupted) { return; }
			restingReleased = false;
			nextAction = new RestAction();
		} else if (walkingInDirection) {
			if (touchInputDirection == Vector2.zero) {
				nextAction = new RestAction();
			} else {
				nextAction = new WalkAction(touchInputDirection);
			}
		} else if (steppingInDirection) {
			steppingInDirection = false;
			if (touchInputDirection == Vector2.zero) {
				nextAction = new RestAction();
			} else {
				nextAction = new WalkAction(touchInputDirection);
			}
		}
		
		if (nextAction != null) {
			EventManager.TriggerEventOneArg("step game", nextAction);
			nextAction = null;
		}
	}
	
	public void MoveInDirection(string dir) {
		touchInputDirection = CardinalDirToVector(dir);
		// A call during a long-press walk only ends that walk; otherwise it queues a single step
		// for the next Update.
		if (walkingInDirection) {
			walkingInDirection = false;
		} else {
			steppingInDirection = true;
		}
	}
	
	public void LongPress(string dir) {
		// Ignored after an interrupt until StopMovement clears it.
		if (isTouchInterrupted) { return; }
		touchInputDirection = CardinalDirToVector(dir);
		walkingInDirection = true;
		steppingInDirection = false;
	}

	public void StopMovement() {
		isTouchInterrupted = false;
		walkingInDirection = steppingInDirection = false;
	}
	
	Vector2 CardinalDirToVector (string dir) {
		Vector2 vec = Vector2.zero;
		switch (dir) {
			case "n":
				vec = new Vector2(0, 1);
				break;
			case "e":
				vec = new Vector2(1, 0);
				break;
			case "s":
				vec = new Vector2(0, -1);
				break;
			case "w":
				vec = new Vector2(-1, 0);
				break;
			// "wait" and any unknown string give zero, which Update turns into a rest.
			case "wait":
				vec = Vector2.zero;
				break;
		}
		return vec;
	}

}
