using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// HUD list of the status effects on the player, one line per effect, named after the effect's
/// object. Rewritten on every "active effects updated".
/// </summary>
public class ActiveEffectsList : MonoBehaviour {
	public Text text;

	void OnEnable () {
		EventManager.StartListeningOneArg("active effects updated", Show);
	}

	void OnDisable () {
		EventManager.StopListeningOneArg("active effects updated", Show);
	}

	void Show (object effectsObject) {
		List<StatusEffect> effects = (List<StatusEffect>)effectsObject;
		List<string> lines = new List<string>();
		foreach (StatusEffect effect in effects) {
			// Effects are copies of their prefabs, so the clone suffix is dropped from the name.
			lines.Add(effect.name.Replace("(Clone)", string.Empty));
		}
		text.text = string.Join("\n", lines.ToArray());
	}
}
