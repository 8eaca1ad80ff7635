/*
 * Shows the indicator while the 'ability points' event reports more than zero points and hides it
 * otherwise.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class UnspentPointsIndicator : MonoBehaviour {
    public GameObject indicator;
    private void OnEnable() {
        EventManager.StartListeningOneArg("ability points", Indicate);
    }
    private void OnDisable() {
        EventManager.StopListeningOneArg("ability points", Indicate);
    }
    private void Indicate(object pointsObject) {
        // The event argument must be a boxed int, or the cast throws.
        int points = (int)pointsObject;
        this.indicator.SetActive(points > 0);
    }
}
