using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The status effects on one actor. Adding parents the effect to the actor and applies it; each of
/// the actor's turns runs every effect's ProcessTurn, counts its duration down and removes the ones
/// that ran out. An effect of a kind already present replaces it. changedEvent carries the new list
/// after every change.
/// </summary>
public class ActiveEffects : MonoBehaviour, IPersistent, TurnExecutor.ITurnListener {
	/// <summary>
	/// Chance from 0 to 1 that a negative effect is shrugged off when added. Not saved: the amulets
	/// and effects that raise it add their part again when they come back.
	/// </summary>
	public float chanceToResistNegativeEffects;
	public ActiveEffectsChangedEvent changedEvent = new ActiveEffectsChangedEvent();

	private const string KEY_PREFIX = "effects_";
	private const string COUNT_KEY = "count";
	private const string INDEX_KEY = "_index";
	/// <summary>
	/// An effect's own keys are saved as "effects_" + its position + "." + key.
	/// </summary>
	private const string DATA_SEPARATOR = ".";

	private List<StatusEffect> effects = new List<StatusEffect>();
	private Actor actor;

	void Awake() {
		actor = GetComponent<Actor>();
	}

	public void AddStatusEffect(StatusEffect statusEffect) {
		AddStatusEffect(statusEffect, false);
	}

	/// <summary>
	/// restored is true for effects coming back from a save or carried over from another body;
	/// those cannot be resisted.
	/// </summary>
	public void AddStatusEffect(StatusEffect statusEffect, bool restored) {
		// The chance is tested first so that no random number is drawn while it is zero.
		if (!restored && statusEffect.negative && chanceToResistNegativeEffects > 0f &&
				Random.value < chanceToResistNegativeEffects) {
			if (actor.visibility.playerVisible) {
				EventManager.TriggerEvent("log", new Dictionary<string, object>() {
					{ "message", "_subject _verb the effect." },
					{ "_subject", actor.GetName() },
					{ "_verb", "resist|resists" }
				});
			}
			Destroy(statusEffect.gameObject);
			return;
		}

		StatusEffect sameKind = GetStatusEffect(statusEffect.statusEffectIndex);
		if (sameKind != null && sameKind != statusEffect) {
			Remove(sameKind);
		}

		// An effect moved over from another actor (a revived body) leaves that actor's list.
		if (statusEffect.actor != null && statusEffect.actor != actor) {
			ActiveEffects previousOwner = statusEffect.actor.GetComponent<ActiveEffects>();
			if (previousOwner != null) {
				previousOwner.effects.Remove(statusEffect);
			}
		}

		statusEffect.actor = actor;
		statusEffect.transform.SetParent(transform, false);
		statusEffect.transform.localPosition = Vector3.zero;
		if (!effects.Contains(statusEffect)) {
			effects.Add(statusEffect);
		}
		statusEffect.Apply(restored);

		changedEvent.Invoke(GetStatusEffects());
	}

	/// <summary>
	/// The first effect made from the prefab with this index, or null.
	/// </summary>
	public StatusEffect GetStatusEffect(int statusEffectIndex) {
		foreach (StatusEffect effect in effects) {
			if (effect.statusEffectIndex == statusEffectIndex) {
				return effect;
			}
		}
		return null;
	}

	/// <summary>
	/// A copy, so listeners and callers cannot change the actor's effects through it.
	/// </summary>
	public List<StatusEffect> GetStatusEffects() {
		return new List<StatusEffect>(effects);
	}

	public void RemoveStatusEffect(int statusEffectIndex) {
		bool removed = false;
		foreach (StatusEffect effect in effects.ToArray()) {
			if (effect.statusEffectIndex == statusEffectIndex) {
				removed |= Remove(effect);
			}
		}
		if (removed) {
			changedEvent.Invoke(GetStatusEffects());
		}
	}

	public void RemoveStatusEffect(StatusEffect statusEffect) {
		if (Remove(statusEffect)) {
			changedEvent.Invoke(GetStatusEffects());
		}
	}

	/// <summary>
	/// Removes every effect, or only the negative ones.
	/// </summary>
	public void RemoveStatusEffects(bool onlyNegative) {
		bool removed = false;
		foreach (StatusEffect effect in effects.ToArray()) {
			if (!onlyNegative || effect.negative) {
				removed |= Remove(effect);
			}
		}
		if (removed) {
			changedEvent.Invoke(GetStatusEffects());
		}
	}

	public bool UnderEffect(int statusEffectIndex) {
		return GetStatusEffect(statusEffectIndex) != null;
	}

	public bool UnderNegativeStatusEffects() {
		foreach (StatusEffect effect in effects) {
			if (effect.negative) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Removes the effects whose time has run out and tells the listeners about the current list.
	/// </summary>
	public void UpdateEffects() {
		foreach (StatusEffect effect in effects.ToArray()) {
			if (effect.duration <= 0) {
				Remove(effect);
			}
		}
		changedEvent.Invoke(GetStatusEffects());
	}

	/// <summary>
	/// Takes every effect off and puts it back as restored, so the parts that depend on who
	/// controls the body (visibility, the player's modes) are redone for the new controller.
	/// </summary>
	public void ReApplyEffects() {
		foreach (StatusEffect effect in effects.ToArray()) {
			effect.UnApply(true);
			effect.Apply(true);
		}
		changedEvent.Invoke(GetStatusEffects());
	}

	/// <summary>
	/// Effects run before hunger, the brain and regeneration.
	/// </summary>
	public int Priority {
		get { return Constants.ACTIVE_EFFECTS_PRIORITY; }
	}

	public void TurnAction() {
		foreach (StatusEffect effect in effects.ToArray()) {
			// An earlier effect may have ended this one.
			if (!effects.Contains(effect)) {
				continue;
			}
			effect.ProcessTurn();
			effect.duration--;
			// A body killed by an effect is not processed further, as in TurnExecutor.
			if (actor.status.isDead) {
				return;
			}
		}
		UpdateEffects();
	}

	/// <summary>
	/// Sent by the actor when it has moved.
	/// </summary>
	void OnPositionChanged(Vector3 previousPosition) {
		foreach (StatusEffect effect in effects.ToArray()) {
			if (effects.Contains(effect)) {
				effect.PositionChanged(previousPosition);
			}
		}
	}

	/// <summary>
	/// Takes the effect out of the list before UnApply, so that UnApply no longer counts it, then
	/// off the actor, so that until it is destroyed at the end of the frame it is neither found
	/// among the actor's children nor sent the actor's messages.
	/// </summary>
	private bool Remove(StatusEffect effect) {
		if (!effects.Remove(effect)) {
			return false;
		}
		effect.cancelled = true;
		effect.UnApply(false);
		effect.transform.SetParent(null);
		Destroy(effect.gameObject);
		return true;
	}

	public void SaveToDictionary(Dictionary<string, object> dictionary) {
		dictionary.Add(KEY_PREFIX + COUNT_KEY, effects.Count);
		for (int i = 0; i < effects.Count; i++) {
			string prefix = KEY_PREFIX + i;
			dictionary.Add(prefix + INDEX_KEY, effects[i].statusEffectIndex);

			Dictionary<string, object> data = new Dictionary<string, object>();
			effects[i].SaveToDictionary(data);
			foreach (KeyValuePair<string, object> entry in data) {
				dictionary.Add(prefix + DATA_SEPARATOR + entry.Key, entry.Value);
			}
		}
	}

	public void LoadFromDictionary(Dictionary<string, object> dictionary) {
		object value;
		if (!dictionary.TryGetValue(KEY_PREFIX + COUNT_KEY, out value)) {
			return;
		}

		int count = (int)value;
		for (int i = 0; i < count; i++) {
			string dataPrefix = KEY_PREFIX + i + DATA_SEPARATOR;
			Dictionary<string, object> data = new Dictionary<string, object>();
			foreach (KeyValuePair<string, object> entry in dictionary) {
				if (entry.Key.StartsWith(dataPrefix, System.StringComparison.Ordinal)) {
					data.Add(entry.Key.Substring(dataPrefix.Length), entry.Value);
				}
			}

			StatusEffect effect = StatusEffectIndex.MakeStatusEffect((int)dictionary[KEY_PREFIX + i + INDEX_KEY]);
			effect.LoadFromDictionary(data);
			AddStatusEffect(effect, true);
		}
	}
}
