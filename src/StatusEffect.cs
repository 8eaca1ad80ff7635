using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A condition on an actor that lasts a number of its turns. Each one is a child object of the
/// actor, made from a prefab by StatusEffectIndex and handed to the actor's ActiveEffects, which
/// applies it, ticks it and removes it. Apply and UnApply with restored = true only redo what a
/// save does not keep (flags, looks, listeners); changes to saved stats are made only on a fresh
/// apply and undone only on a real removal.
/// </summary>
public class StatusEffect : MonoBehaviour, IPersistent {
	/// <summary>
	/// Shown over monsters by ActiveEffectsDrawer and in the player's HUD.
	/// </summary>
	public Sprite icon;
	/// <summary>
	/// Harmful effects can be resisted and are the ones cleared by purifying.
	/// </summary>
	public bool negative;

	/// <summary>
	/// Turns left; the effect ends once it reaches zero. Init() without arguments makes it last
	/// until removed.
	/// </summary>
	public int duration = Constants.ETERNAL_LIFETIME;
	[HideInInspector]
	public Actor actor;
	[HideInInspector]
	public bool cancelled;
	/// <summary>
	/// The prefab's place in StatusEffectIndex, set when the effect is made.
	/// </summary>
	[HideInInspector]
	public int statusEffectIndex = -1;

	private const string DURATION_KEY = "duration";
	private const string SOURCE_KEY = "source";

	private Actor source;
	private int sourceIndex = -1;

	public void Init() {
		Init(null, Constants.ETERNAL_LIFETIME);
	}

	/// <summary>
	/// source is whoever caused the effect (credited with its damage); it may be null.
	/// </summary>
	public void Init(Actor source, int duration) {
		this.source = source;
		sourceIndex = source != null ? source.actorIndex : -1;
		this.duration = duration;
	}

	/// <summary>
	/// The causing actor, looked up again by index after loading; null once it has left the level.
	/// </summary>
	protected Actor Source {
		get {
			if (source == null && sourceIndex >= 0) {
				source = actor.game.level.GetActorByIndex(sourceIndex);
			}
			return source;
		}
	}

	public virtual void Apply(bool restored) {
		cancelled = false;
	}

	public virtual void UnApply(bool restored) {
	}

	/// <summary>
	/// Called once on each of the actor's turns, before the duration goes down.
	/// </summary>
	public virtual void ProcessTurn() {
	}

	public virtual void PositionChanged(Vector3 previousPosition) {
	}

	/// <summary>
	/// Ends the effect at once. Used as an event listener (the player cancelling a mode) and by
	/// the effects themselves; calls after the first do nothing.
	/// </summary>
	public void CancelledListener() {
		if (cancelled) {
			return;
		}
		cancelled = true;
		actor.GetComponent<ActiveEffects>().RemoveStatusEffect(this);
	}

	public virtual void SaveToDictionary(Dictionary<string, object> dictionary) {
		dictionary.Add(DURATION_KEY, duration);
		dictionary.Add(SOURCE_KEY, sourceIndex);
	}

	public virtual void LoadFromDictionary(Dictionary<string, object> dictionary) {
		duration = (int)dictionary[DURATION_KEY];
		sourceIndex = (int)dictionary[SOURCE_KEY];
		source = null;
	}

	/// <summary>
	/// Sends a "log" message about the bearer, only when the player can see it: _subject is the
	/// bearer's name, _verb the given "you form|other form" verb and _damage the given number.
	/// </summary>
	protected void LogMessage(string message, string verb, int damage = 0) {
		if (!actor.visibility.playerVisible) {
			return;
		}
		EventManager.TriggerEvent("log", new Dictionary<string, object>() {
			{ "message", message },
			{ "_subject", actor.GetName() },
			{ "_verb", verb },
			{ "_damage", damage.ToString() }
		});
	}
}
