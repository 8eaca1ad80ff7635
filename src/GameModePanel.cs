using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The choice of game mode in character creation, shown on "show game modes". HUNT is offered
/// only while a playable yokai is still locked, since YokaiForHunt never ends otherwise; the
/// choice goes out as "select game mode" with 0 (hunt), 1 (endless) or 2 (tutorial). The panel
/// is hidden by the InvisibleTopHat on the same object until shown.
/// </summary>
public class GameModePanel : MonoBehaviour {
	public Button huntButton;

	void OnEnable() {
		EventManager.StartListeningNoArgs("show game modes", ShowGameModes);
		EventManager.StartListeningNoArgs("update game modes", UpdateGameModes);
	}

	void OnDisable() {
		EventManager.StopListeningNoArgs("show game modes", ShowGameModes);
		EventManager.StopListeningNoArgs("update game modes", UpdateGameModes);
	}

	void ShowGameModes() {
		// The intro may have unlocked the last locked yokai since the scene started.
		UpdateGameModes();
		SendMessage("PutOn", false);
	}

	void UpdateGameModes() {
		huntButton.gameObject.SetActive(YokaiIndex.IsHuntPossible());
	}

	public void SelectGameMode(int gameMode) {
		EventManager.TriggerEventOneArg("select game mode", gameMode);
	}
}
