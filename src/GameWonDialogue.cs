/*
 * Shows the legend once the game is won. At Start it sends PutOn with true, and the "game won"
 * event sets the legend text and sends PutOn with false. ProceedToMortuary deletes the saved game
 * before loading the mortuary scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class GameWonDialogue : MonoBehaviour {
    public Text legend;

    void OnEnable() {
        EventManager.StartListeningOneArg("game won", Reveal);
    }

    void OnDisable() {
        EventManager.StopListeningOneArg("game won", Reveal);
    }

    void Reveal(object legendObject) {
        legend.text = (string) legendObject;
        SendMessage("PutOn", false);
    }

    void Start() {
        SendMessage("PutOn", true);
    }

    public void ProceedToMortuary() {
        Persistence.DeleteCurrentGame();
        LoadingScreen.LoadLevel(LoadingScreen.MORTUARY, false);
    }
}
