using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections;

public class TitleMenu : MonoBehaviour
{
    #region Fields

    public Text version;

    bool pressedContinue;

    #endregion Fields

    #region Methods

    void Start()
    {
        SetUp();
        version.text = Application.version + " (c)2017 PRIRITEC";
        Persistence.LoadStats(); // unlock morgue-related yokai
        pressedContinue = false;
    }

    public void HandleButton(string action)
    {
        switch (action)
        {
            case "exit":
                StartCoroutine(Quit());
                break;
            case "new game":
                // Guards against a double tap starting more than one scene load.
                if (pressedContinue) return;
                pressedContinue = true;
                if (Persistence.IsCurrentGamePresent())
                {
                    // Continue with in-progress game, starting at the intro.
                    LoadingScreen.LoadLevel("InGameScene");
                }
                else if (Persistence.IsYokaiInfoPresent())
                {
                    // Going to a new game.
                    // Skip the intro.
                    LoadingScreen.LoadLevel("CharacterCreation", false);
                }
                else
                {
                    // Going to a new game.
                    // New player: see the intro.
                    LoadingScreen.LoadLevel("Intro", false);
                }
                break;
            case "morgue":
                LoadingScreen.LoadLevel("Mortuary", false);
                break;
        }
    }

    public void SetUp()
    {
        // Set up buttons: Whether continue game or new game should be presented.
        // Game might get freed from load levels, no persistent variables here.
        GameObject.Find("New Game").GetComponentInChildren<Text>().text = Persistence.IsCurrentGamePresent() ? "CONTINUE" : "NEW GAME";
    }

    IEnumerator Quit()
    {
        // Short delay before quitting, presumably so the button's press response can play.
        yield return new WaitForSeconds(0.1f);
        Application.Quit();
    }

    #endregion Methods
}
