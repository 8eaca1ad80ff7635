using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections;

/// <summary>
/// Types out the Text on the same object one character at a time. Awake takes the text away, so
/// nothing shows before StartTyping; each visible character gets a typewriter sound, and
/// onComplete fires once the whole text is shown.
/// </summary>
public class TextTyper : MonoBehaviour {
	public float characterDelay = 0.05f;
	public TypewriterEffect typewriterEffect;
	public UnityEvent onComplete;

	Text text;
	string fullText;

	void Awake () {
		text = GetComponent<Text>();
		fullText = text.text;
		text.text = string.Empty;
	}

	public void StartTyping () {
		StartCoroutine(Type());
	}

	IEnumerator Type () {
		for (int i = 1; i <= fullText.Length; i++) {
			text.text = fullText.Substring(0, i);
			// Spaces and line breaks are typed silently.
			if (!char.IsWhiteSpace(fullText[i - 1])) {
				typewriterEffect.Feedback();
			}
			yield return new WaitForSeconds(characterDelay);
		}
		onComplete.Invoke();
	}
}
