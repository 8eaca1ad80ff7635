/*
 * Coroutines that animate UI: fading an Image's alpha, moving a RectTransform along a curve, and
 * running a callback after a delay. A caller has to start each one with StartCoroutine. The fades
 * and the move advance once per frame by Time.deltaTime until the accumulated time passes the
 * duration.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class AnimationHelper : MonoBehaviour {
    /// <summary>
    /// Always starts fully transparent, whatever the image's current alpha. The loop runs until the
    /// accumulated time exceeds time, so the last ratio is above 1. Color.Lerp clamps it, which
    /// leaves alpha at exactly 1.
    /// </summary>
    public IEnumerator FadeIn(Image image, float time) {
        var timePile = 0f;
        var start = new Color(image.color.r, image.color.g, image.color.b, 0);
        var end = new Color(image.color.r, image.color.g, image.color.b, 1);
        while (timePile <= time) {
            yield return new WaitForEndOfFrame();
            timePile += Time.deltaTime;
            image.color = Color.Lerp(
                start,
                end,
                timePile / time
            );
        }
    }

    public IEnumerator FadeOut(Image image, float time) {
        var timePile = 0f;
        // Unlike FadeIn, this starts from the current colour, so a half-faded image fades out from
        // where it is.
        var start = image.color;
        var end = new Color(image.color.r, image.color.g, image.color.b, 0);
        while (timePile <= time) {
            yield return new WaitForEndOfFrame();
            timePile += Time.deltaTime;
            image.color = Color.Lerp(
                start,
                end,
                timePile / time
            );
        }
    }

    public IEnumerator MoveFromTo(
        RectTransform rectTransform,
        Vector3 a, Vector3 b,
        float time,
        AnimationCurve curve
    ) {
        var timePile = 0f;
        while (timePile <= time) {
            yield return new WaitForEndOfFrame();
            timePile += Time.deltaTime;
            // The ratio runs from 0 to slightly over 1 and the curve reshapes it. Vector3.Lerp
            // clamps the result, and assigning to anchoredPosition drops z.
            var animationCurveTime = timePile / time;
            rectTransform.anchoredPosition =
                Vector3.Lerp(a, b, curve.Evaluate(animationCurveTime));
        }
    }

    public IEnumerator DelayedAction(float time, System.Action action) {
        yield return new WaitForSeconds(time);
        action.Invoke();
    }
}
