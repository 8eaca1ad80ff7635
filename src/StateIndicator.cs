using System.Collections;
using UnityEngine;

/// <summary>
/// Shows above a monster, for a moment, what it just started doing: it has noticed a foe, lost
/// it, or fallen asleep. MonsterBrain sends OnNewState when a seen monster changes its mind.
/// </summary>
public class StateIndicator : MonoBehaviour
{
	public SpriteRenderer mark;
	public Sprite noticed;
	public Sprite lost;
	public Sprite asleep;
	public float showTime = 1f;

	void Awake() {
		mark.enabled = false;
	}

	void OnNewState(FSM fsm) {
		Sprite sprite = null;
		switch (fsm.currentState) {
			case AIStates.attacking:
				sprite = noticed;
				break;
			case AIStates.searching:
				sprite = lost;
				break;
			case AIStates.dormant:
				sprite = asleep;
				break;
		}
		if (sprite == null) {
			return;
		}
		mark.sprite = sprite;
		StopAllCoroutines();
		StartCoroutine(Show());
	}

	IEnumerator Show() {
		mark.enabled = true;
		yield return new WaitForSeconds(showTime);
		mark.enabled = false;
	}
}
