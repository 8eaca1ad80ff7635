/*
 * Drives the character creation screen. It stays hidden with music stopped when no yokai save
 * exists or a yokai has just been captured, and fades in when the reveal event arrives. Once
 * localization is ready, it asks listeners to build the yokai list and game modes. UI buttons
 * route through HandleButton to rename, save, preview powers or move on. Choosing a game mode
 * records the mode and player on the shared GameManager, marks that yokai as last played, saves
 * and loads the game scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class CharacterCreation : MonoBehaviour
{
    public GameObject nameDialogue;
    public InputField nameField;
	public BackKey backButtonBackKey;
	private GameManager gameManager;
	private Actor actor;

	void Awake()
	{
		// Found by name in the scene, so an object called GameManager must exist when Awake runs;
		// Start and every handler depend on it.
		gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
	}

    void Start()
    {
		if (!Persistence.IsYokaiInfoPresent() || gameManager.capturedYokai >= 0)
		{
			CanvasGroup canvasGroup = GetComponent<CanvasGroup>();
			canvasGroup.alpha = 0;
			canvasGroup.blocksRaycasts = false;
		
			SoundManager.instance.StopBgm();

			backButtonBackKey.SetInFocus(false);
		}

        // wait until localization stuff is ready to go
		StartCoroutine(WaitForLanguageToLoad());
    }

	private IEnumerator WaitForLanguageToLoad()
	{
		while (!LocalizationManager.instance.GetIsReady())
		{
			yield return null;
		}
        EventManager.TriggerEventNoArgs("make list");
        EventManager.TriggerEventNoArgs("update game modes");
	}

    public void HandleButton(string action)
    {
        switch (action)
        {
            case "back":
				SceneManager.LoadSceneAsync("TitleMenu", LoadSceneMode.Single); // called by dialog back button
                break;
            case "next":
				EventManager.TriggerEventNoArgs("show game modes");
                break;
            case "ok":
			{
				// The entered name has '|' removed and then every character outside the allowed
				// set; if nothing survives, as with input of only '|||', the yokai's species name
				// is stored instead.
				YokaiEntry entry = YokaiIndex.yokai[gameManager.playerIndex];
				string name = Validate(Filter(nameField.text));
				if (name == string.Empty)
				{
					name = entry.yokaiName;
				}
		        entry.givenName = name;
                EventManager.TriggerEventNoArgs("update yokai info");
				YokaiIndex.SaveYokaiInfo();
                break;
			}
            case "powers":
			{
				// Only one preview actor exists at a time. The previous one is destroyed before a
				// new, inactive instance of the selected yokai's prefab is sent to the powers
				// screen with 0 points.
				if (actor != null)
				{
					Destroy(actor.gameObject);
					actor = null;
				}
				GameObject prefab = YokaiIndex.yokai[gameManager.playerIndex].prefab;
				actor = Instantiate(prefab).GetComponent<Actor>();
				actor.yokaiIndex = YokaiIndex.GetIndex(prefab);
				actor.gameObject.SetActive(false);

				EventManager.TriggerEvent(
					"show powers",
					new Dictionary<string, object>()
					{
						{ "actor", actor },
						{ "points", 0 }
					}
					);
                break;
			}
            case "rename":
			{
				YokaiEntry entry = YokaiIndex.yokai[gameManager.playerIndex];
                nameField.text = entry.givenName;
                break;
			}
        }
    }

	private void OnEnable()
	{
        // Subscriptions are paired with OnDisable, so a disabled screen stops reacting to these
        // events.
        EventManager.StartListening("yokai info", YokaiInfoListener);
        EventManager.StartListeningNoArgs("reveal yokai box", RevealListener);
        EventManager.StartListeningOneArg("select game mode", GameModeSelectedListener);
	}

	private void OnDisable()
	{
        EventManager.StopListening("yokai info", YokaiInfoListener);
        EventManager.StopListeningNoArgs("reveal yokai box", RevealListener);
        EventManager.StopListeningOneArg("select game mode", GameModeSelectedListener);
	}

    private void YokaiInfoListener(Dictionary<string, object> args)
    {
		gameManager.playerIndex = (int) args["index"];
    }

    private void RevealListener()
    {
        StartCoroutine(FadeIn());
		SoundManager.instance.StartBgm();
    }

    private void GameModeSelectedListener(object gameModeIndexObject)
    {
		int gameModeIndex = (int) gameModeIndexObject;
        // Index 0 is hunt, 1 is endless and 2 is tutorial; any other index leaves the previous
        // game mode in place.
        if (gameModeIndex == 0)
        {
            gameManager.gameMode = new GameMode(GameMode.HUNT, YokaiIndex.YokaiForHunt());
        }
        else if (gameModeIndex == 1)
        {
            gameManager.gameMode = new GameMode(GameMode.ENDLESS, 0);
        }
        else if (gameModeIndex == 2)
        {
            gameManager.gameMode = new GameMode(GameMode.TUTORIAL, 0);
        }
		gameManager.playerName = YokaiIndex.yokai[gameManager.playerIndex].givenName;

        // The reset must come before the chosen yokai is marked, or it would clear that flag too.
        YokaiIndex.ResetPlayedPreviouslyStatus(); // only one yokai can have played
        YokaiIndex.yokai[gameManager.playerIndex].playedPreviously = true;
        YokaiIndex.SaveYokaiInfo();

		LoadingScreen.LoadLevel("InGameScene");
    }

    private IEnumerator FadeIn()
    {
        EventManager.TriggerEventNoArgs("make list");
        CanvasGroup canvasGroup = GetComponent<CanvasGroup>();
        int step = 0;
        // Steps 0 to 50 give 51 alpha values from 0 to 1 (step 25 is 0.5), at least 0.01 seconds
        // apart; clicks stay blocked until the fade ends.
        while (step <= 50)
        {
            canvasGroup.alpha = step / 50f;
            yield return new WaitForSeconds(0.01f);
            step++;
        }
        canvasGroup.blocksRaycasts = true;
		
		backButtonBackKey.SetInFocus(true);
    }

    // Strip out illegal characters
    string Filter(string text)
    {
        return text.Replace("|", string.Empty);
    }

    // strip out everything not in a dictionary
    string Validate(string text)
    {
        var stringBuilder = new System.Text.StringBuilder();
        foreach (var character in text)
        {
            bool found = false;
	        // A match ends both loops, so each input character is appended at most once, and
	        // characters found in none of the groups are dropped.
	        foreach (var characters in Constants.CHARACTERS_ENG)
	        {
				foreach (var ch in characters)
				{
		            if (character == ch)
		            {
		                stringBuilder.Append(character);
		                found = true;
		            	break;
		            }
		        }
		        if (found)
		        {
		            break;
		        }
	        }
        }
        return stringBuilder.ToString();
    }
}
