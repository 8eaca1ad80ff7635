using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// Explains an ability or item while its button is long pressed ("explain thing") and hides
/// again on "explain zilch". Abilities also send their costs, shown in the CostPanel; items send
/// none and the CostPanel is hidden. Showing and hiding go through the InvisibleTopHat on the same
/// object.
/// </summary>
public class ExplanationPanel : MonoBehaviour {
	public Image icon;
	public Text title;
	public Text description;
	public CostPanel costPanel;

	InvisibleTopHat topHat;

	void Awake () {
		topHat = GetComponent<InvisibleTopHat>();
	}

	void OnEnable () {
		EventManager.StartListening("explain thing", Explain);
		EventManager.StartListeningNoArgs("explain zilch", ExplainZilch);
	}

	void OnDisable () {
		EventManager.StopListening("explain thing", Explain);
		EventManager.StopListeningNoArgs("explain zilch", ExplainZilch);
	}

	void Explain (Dictionary<string, object> dict) {
		icon.sprite = (Sprite)dict["icon"];
		title.text = (string)dict["title"];
		description.text = (string)dict["description"];
		object costObject;
		if (dict.TryGetValue("cost", out costObject)) {
			// Ordered hp, sp, cooldown, as AbilityDrawer builds it.
			int[] cost = (int[])costObject;
			costPanel.SetCosts(cost[0], cost[1], cost[2]);
			costPanel.gameObject.SetActive(true);
		} else {
			costPanel.gameObject.SetActive(false);
		}
		topHat.PutOn(false);
	}

	void ExplainZilch () {
		topHat.PutOn(true);
	}
}
