/*
 * Forwards sound clips as "play sfx" events; InvokeStaticFeedback sends the clip set in staticSfx.
 */
using UnityEngine;

public class AudioFeedback : MonoBehaviour {
	public AudioClip staticSfx;

	public void InvokeFeedback(AudioClip sfx) {
		EventManager.TriggerEventOneArg("play sfx", sfx);
	}
	public void InvokeStaticFeedback() {
		EventManager.TriggerEventOneArg("play sfx", staticSfx);
	}
}
