/*
 * Raises the no-argument event whose name is passed to Shout.
 */
using UnityEngine;

public class Shouter : MonoBehaviour {

    public void Shout (string what) {
        EventManager.TriggerEventNoArgs (what);
    }
}
