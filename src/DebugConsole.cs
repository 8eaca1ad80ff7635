/*
 * Slides a console input panel between its starting position and x = 0. While the panel is shown,
 * it turns off input on one directional pad and one ability drawer. Start picks that pad and
 * drawer from the saved DPAD setting, so Toggle depends on Start having run.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class DebugConsole : MonoBehaviour {
	public GameObject background;
	public AbilityDrawer abilityDrawerLeft;
	public AbilityDrawer abilityDrawerRight;
	public DirectionalPad directionalPadLeft;
	public DirectionalPad directionalPadRight;
	public AnimationCurve curve;
	public int steps;
	public float stepTime;
	public Text buttonText;
	
	
	private AbilityDrawer abilityDrawer;
	private DirectionalPad directionalPad;
	private InputField inputField;
	
	private bool isHidden;
	private Vector3 hiddenPos;
	private Vector3 revealedPos;

	void Start () {
		inputField = GetComponent<InputField> ();
		isHidden = true;
		hiddenPos = transform.position;
		revealedPos = new Vector3 (0f, hiddenPos.y, hiddenPos.z);
		// The drawer is always taken from the side opposite the pad.
		if (Persistence.DPAD == Persistence.DPAD_RIGHT) {
			directionalPad = directionalPadRight;
			abilityDrawer = abilityDrawerLeft;
		} else {
			directionalPad = directionalPadLeft;
			abilityDrawer = abilityDrawerRight;
		}
	}
	
	public void Toggle () {
		isHidden = !isHidden;
		IEnumerator routine = null;
		if (isHidden) {
			routine = MoveTo (revealedPos, hiddenPos);
			buttonText.text = ">";
			inputField.text = string.Empty;
			background.SetActive (false);
			abilityDrawer.disableInput = false;
			directionalPad.disableInput = false;
		} else {
			routine = MoveTo (hiddenPos, revealedPos);
			buttonText.text = "<";
			inputField.Select ();
			background.SetActive (true);
			abilityDrawer.disableInput = true;
			directionalPad.disableInput = true;
		}
		StartCoroutine (routine);
	}
	
	IEnumerator MoveTo (Vector3 start, Vector3 end) {
        // Because step starts at 1, the first frame already moves. With steps = 4 the curve is
        // sampled at 0.25, 0.5, 0.75 and 1, which takes about 4 × stepTime.
        for (int step = 1; step <= steps; step ++) {
			transform.position = Vector3.Lerp (start, end, curve.Evaluate((float)step / (float)steps));
			yield return new WaitForSeconds (stepTime);
		}
	}
}
