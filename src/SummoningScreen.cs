using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// The end of a hunt. On "show summon" the screen comes up over the concealed UI and the eyeballs
/// capture the hunted yokai, the one Game has just left in GameManager.capturedYokai; their flash
/// takes the level away and shows the yokai, and after legendDelay its legend goes out with
/// "game won". Needs a CanvasGroup and an InvisibleTopHat on the same object.
/// </summary>
public class SummoningScreen : MonoBehaviour {
	public EyeballThing eyeballThing;
	public Image yokaiIcon;
	public Text yokaiName;
	public float eyeballDelay;
	public float legendDelay;

	GameManager gameManager;

	void Awake() {
		gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
	}

	void OnEnable() {
		EventManager.StartListeningNoArgs("show summon", Show);
	}

	void OnDisable() {
		EventManager.StopListeningNoArgs("show summon", Show);
	}

	void Show() {
		SendMessage("PutOn", false);
		StartCoroutine(eyeballThing.Perform(eyeballDelay));
	}

	/// <summary>
	/// Called by the eyeballs once they have gathered, as their flash begins.
	/// </summary>
	public void Captured() {
		StartCoroutine(CapturedCoroutine());
	}

	IEnumerator CapturedCoroutine() {
		YokaiEntry entry = YokaiIndex.yokai[gameManager.capturedYokai];
		yokaiIcon.sprite = entry.icon;
		yokaiIcon.GetComponent<Animator>().runtimeAnimatorController = entry.controller;
		yokaiName.text = entry.yokaiName;
		yield return new WaitForSeconds(legendDelay);
		EventManager.TriggerEventOneArg("game won", entry.legend);
	}
}
