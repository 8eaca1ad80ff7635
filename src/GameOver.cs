using UnityEngine;

/// <summary>
/// Special panel that handles the game over panel.
/// </summary>
public class GameOver : MonoBehaviour {
    // Called when the continue button has been pressed.
    public void Continue() {
        // Whatever listens to this event decides what happens after game over.
        EventManager.TriggerEventNoArgs("game over continue");
    }
}
