/*
 * Plays the next clip each time Feedback is called and cycles round-robin: with three clips the
 * order is 0, 1, 2, then 0 again.
 */
using UnityEngine;
using UnityEngine.UI;

public class TypewriterEffect : MonoBehaviour {
    public AudioFeedback audioFeedback;
    public AudioClip[] clips;

    int index;

    public void Feedback() {
        this.audioFeedback.InvokeFeedback(this.clips[this.index]);
        if (++this.index >= this.clips.Length) {
            this.index = 0;
        } // after last clip, go around
    }
}
