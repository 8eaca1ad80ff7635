/*
 * Runs the opening text. The first text starts typing at Start, and ScrollIntroTexts slides both
 * texts up and then types the second. ToTheIntro disables skipping, fades the panel out and loads
 * character creation without the loading screen.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// Defines the role of the Legend component in the game when initially launched.
/// </summary>
public class Legend : MonoBehaviour {
    public GameObject introText1;
    public GameObject introText2;

    public Button skipButton;

    public float scrollAmount;
    public float scrollTime;
    public int scrollSteps;
    public float fadeOutTime;


	// Use this for initialization
	void Start () {
        introText1.GetComponent<TextTyper>().StartTyping();
    }

    public void ScrollIntroTexts() {
        StartCoroutine(ScrollTextsUp());
    }

    IEnumerator ScrollTextsUp() {
        // This is the time per step in seconds; for example, a scrollTime of 2 with 40 steps waits
        // 0.05 seconds each step.
        float tps = scrollTime / scrollSteps;
        RectTransform introText1Transform = introText1.GetComponent<RectTransform>();
        Vector2 introText1Pos = introText1Transform.localPosition;
        RectTransform introText2Transform = introText2.GetComponent<RectTransform>();
        Vector2 introText2Pos = introText2Transform.localPosition;
        int step = 1;
        while (step <= scrollSteps) {
            // Offsets are measured from the saved starting positions, so the last step lands
            // exactly scrollAmount higher with no drift building up.
            float dy = ((float) step / (float) scrollSteps) * scrollAmount;
            introText1Transform.localPosition = new Vector2(introText1Pos.x, introText1Pos.y + dy);
            introText2Transform.localPosition = new Vector2(introText2Pos.x, introText2Pos.y + dy);
            yield return new WaitForSeconds(tps);
            step++;
        }
        introText2.GetComponent<TextTyper>().StartTyping();
    }

    public void ToTheIntro() {
        skipButton.interactable = false;
        // The fade is started but not awaited, so the scene load begins in the same frame.
        StartCoroutine(FadeOut(fadeOutTime));
        LoadingScreen.LoadLevel(LoadingScreen.CHARACTER_SELECT, false);
    }

    IEnumerator FadeOut(float time) {
        CanvasGroup canvasGroup = GetComponent<CanvasGroup>();
        float alpha = 1.0f;
        while (alpha > 0.0f) {
            // Alpha drops by 0.05 each frame and reaches zero after about 20 frames.
            alpha -= 0.05f;
            canvasGroup.alpha = alpha;
            yield return new WaitForEndOfFrame();
        }
    }
}
