/*
 * Shows messages from the "log" event as UI text with the newest first, and folds or unfolds the
 * panel with an animation. Awake creates the Log before Start first renders it. Each event adds
 * the message and rebuilds the whole text. Toggle flips the folded state and starts Animate, which
 * blends position, size and background color along a curve, then clears inProcess. Scrolling is
 * switched on before unfolding and switched off only after folding ends.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class MessageLog : MonoBehaviour {

    public Text text;
    public int linesInFoldedMode;
    public AnimationCurve unfoldCurve, foldCurve;
    public float time;
    public Vector2 unfoldedSize;
    public Color unfoldedColor;
    public GameObject scrollbar;
    public UnityEvent foldedEvent, unfoldedEvent;

    [HideInInspector]
    public Log log;
    RectTransform rectTransform;
    UnityEngine.UI.ScrollRect scrollRect;
    Image background;
    bool folded, inProcess;
    Vector2 foldedSize, foldedPos;
    Color foldedColor;

    void OnEnable () {
        EventManager.StartListening ("log", Log);
    }

    void OnDisable () {
        EventManager.StopListening ("log", Log);
    }

    // The only argument is the message, but must be a Dictionary to use the event system
    void Log (Dictionary<string, object> dict) {
        log.AddMessage (dict);
        ShowLog ();
    }

	public void ShowLog () {
		StringBuilder finalText = new StringBuilder();
		foreach (Log.Message message in log.messages) {
            // Inserting at index 0 reverses the order: messages A then B render as "B\nA\n", and a
            // repeated message with count 3 shows as "text x3".
            if (message.count > 1) finalText.Insert(0, message.text + " x" + message.count + '\n');  
            else finalText.Insert(0, message.text + '\n');
		}
		text.text = finalText.ToString();
	}

    void Awake () {
        log = new Log();
    }

    void Start () {
        ShowLog();

        folded = true;
        inProcess = false;
        rectTransform = GetComponent<RectTransform> ();
        // The layout present at Start is recorded as the folded state, so folding always returns
        // to it.
        foldedSize = rectTransform.sizeDelta;
        foldedPos = rectTransform.anchoredPosition;
        background = GetComponent<Image> ();
        foldedColor = background.color;
        scrollbar.SetActive (false);
        scrollRect = GetComponent<ScrollRect> ();
        scrollRect.enabled = false;
    }

    public void Toggle () {
        // if the transition already is playing, everything is ignored untill it ends
        if (inProcess) return;
        else inProcess = true;

        folded = !folded;
        if (folded) {
            StartCoroutine (Animate (unfoldedSize, foldedSize, Vector2.zero, foldedPos, unfoldedColor, foldedColor, foldCurve));
        } else {
            scrollRect.enabled = true;
            scrollbar.SetActive (true);
            RectTransform parentRect = transform.parent.GetComponent<RectTransform> ();
            // Recomputed on every unfold from the parent rect, overriding the inspector value, so
            // the panel fills its parent.
            unfoldedSize = new Vector3 (parentRect.rect.width, parentRect.rect.height);
            StartCoroutine (Animate (foldedSize, unfoldedSize, foldedPos, Vector2.zero, foldedColor, unfoldedColor, unfoldCurve));
        }
    }

    IEnumerator Animate (Vector2 sizeA, Vector2 sizeB, Vector2 posA, Vector2 posB, Color start, Color end, AnimationCurve curve) {
        float timePile = 0.0f;
        // The time is added before the curve is evaluated, so the last pass samples the curve
        // slightly past 1.
        while (timePile <= time) {
            timePile += Time.deltaTime;
            float part = curve.Evaluate (timePile / time);
            rectTransform.anchoredPosition = Vector2.Lerp (posA, posB, part);
            rectTransform.sizeDelta = Vector2.Lerp (sizeA, sizeB, part);
            background.color = Color.Lerp (start, end, part);
            yield return new WaitForEndOfFrame();
        }
        inProcess = false;
        if (folded) {
            scrollRect.enabled = false;
            scrollbar.SetActive (false);
            // Vertical 1 is the top, where the newest messages sit.
            scrollRect.normalizedPosition = new Vector2 (0.0f, 1.0f);
            foldedEvent.Invoke();
        } else {
            unfoldedEvent.Invoke();
        }
    }
}
