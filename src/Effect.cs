using UnityEngine;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Something lying on a tile of the level: fire, slime, webs, grass, trees, ice, holes, tutorial
/// hooks. Once Init has given it its level, it acts (EffectSomething) at the end of every player
/// turn through the level's tickEvent and whenever an actor arrives on its tile (EffectPile.OnEffect).
/// After duration turns it finishes: OnFinish takes it off the level, runs OnFinishFinish and
/// destroys it. Effects in an EffectPile are saved with the pile unless World generated them.
/// </summary>
public class Effect : MonoBehaviour {
	/// <summary>
	/// What kind of thing it is; abilities refuse to stack some kinds, and actors immune to ground
	/// effects are not touched by GROUND ones.
	/// </summary>
	public EffectType type;
	/// <summary>
	/// Harmful effects make actors plan their paths around them.
	/// </summary>
	public bool harmful;
	/// <summary>
	/// Turns the effect lasts; Constants.ETERNAL_LIFETIME means until something ends it.
	/// </summary>
	public int duration = Constants.ETERNAL_LIFETIME;
	public SpriteRenderer spriteRenderer;

	/// <summary>
	/// The prefab's place in EffectIndex, set when the effect is made.
	/// </summary>
	[HideInInspector]
	public int index = -1;
	/// <summary>
	/// Made by World while building the floor. Such effects are made again whenever the floor is
	/// rebuilt, so they are not saved.
	/// </summary>
	[HideInInspector]
	public bool generated;
	[HideInInspector]
	public Actor creator;
	/// <summary>
	/// The creator's actorIndex, or -1; matched against the "died" event and kept in saves.
	/// </summary>
	[HideInInspector]
	public int creatorActorIndex = -1;
	public Level level;

	private const string AGE_KEY = "effect_age";
	private const string CREATOR_KEY = "effect_creator";

	/// <summary>
	/// Turns lived so far; the oldest effects go first in RemoveExtraEffects.
	/// </summary>
	private int age;
	private bool finished;

	public virtual void Init(Actor creator, Level level) {
		this.creator = creator;
		this.creatorActorIndex = creator != null ? creator.actorIndex : -1;
		this.level = level;
		level.tickEvent.AddListener(Tick);
	}

	/// <summary>
	/// What the effect does on its turn; the actor on its tile, if any, is level.ActorAt(position).
	/// </summary>
	protected virtual void EffectSomething() {
	}

	/// <summary>
	/// Runs the effect for the actor on its tile (null when there is none). Actors immune to ground
	/// effects are spared by GROUND effects.
	/// </summary>
	public void Affect(Actor actor) {
		if (finished) {
			return;
		}
		if (type == EffectType.GROUND && actor != null && actor.status.isImmuneToGroundEffects) {
			return;
		}
		EffectSomething();
	}

	private void Tick(Level tickedLevel) {
		Affect(level.ActorAt(transform.position));
		if (finished) {
			return;
		}

		age++;
		if (age >= duration) {
			OnFinish();
		}
	}

	/// <summary>
	/// An item dropped on the tile; true when the effect took care of it (the drop then does not
	/// put it on the ground).
	/// </summary>
	public virtual bool HandleItem(Item item) {
		return false;
	}

	/// <summary>
	/// Ends the effect: it stops acting, leaves the level, runs OnFinishFinish and is destroyed.
	/// Calls after the first do nothing.
	/// </summary>
	public void OnFinish() {
		if (finished) {
			return;
		}
		finished = true;

		level.tickEvent.RemoveListener(Tick);
		level.RemoveEffect(this);
		OnFinishFinish();
		Destroy(gameObject);
	}

	/// <summary>
	/// Whatever has to happen once the effect is gone, e.g. freeing the tile a tree blocked.
	/// </summary>
	public virtual void OnFinishFinish() {
	}

	/// <summary>
	/// Makes room for reserved new effects of this kind by this effect's creator, so that no more
	/// than maximum of them stay on the level: the oldest ones finish first. Emesis calls (1, count)
	/// before adding its new pool. Effects without a creator are not limited.
	/// </summary>
	public void RemoveExtraEffects(int reserved, int maximum) {
		if (creatorActorIndex < 0) {
			return;
		}

		List<Effect> same = new List<Effect>();
		foreach (EffectPile pile in level.GetEffects()) {
			foreach (Effect effect in pile.GetEffects()) {
				if (effect != this && effect.index == index && effect.creatorActorIndex == creatorActorIndex) {
					same.Add(effect);
				}
			}
		}

		// OrderBy keeps the level's order between effects of the same age.
		List<Effect> oldestFirst = same.OrderByDescending(effect => effect.age).ToList();
		int extra = oldestFirst.Count + reserved - maximum;
		for (int i = 0; i < extra && i < oldestFirst.Count; i++) {
			oldestFirst[i].OnFinish();
		}
	}

	/// <summary>
	/// Extra state of a subclass for saving; the base state is saved by EffectPile.
	/// </summary>
	public virtual void SaveToDictionary(Dictionary<string, object> dict) {
	}

	public virtual void RestoreFromDictionary(Dictionary<string, object> dict) {
	}

	/// <summary>
	/// What every effect keeps across a save: its age and who made it.
	/// </summary>
	public void SaveBaseState(Dictionary<string, object> dict) {
		dict.Add(AGE_KEY, age);
		dict.Add(CREATOR_KEY, creatorActorIndex);
	}

	/// <summary>
	/// The creator saved in dict, looked up among the actors already restored on the level; null
	/// when it is no longer there.
	/// </summary>
	public static Actor SavedCreator(Dictionary<string, object> dict, Level level) {
		return level.GetActorByIndex((int)dict[CREATOR_KEY]);
	}

	public void RestoreBaseState(Dictionary<string, object> dict) {
		age = (int)dict[AGE_KEY];
		creatorActorIndex = (int)dict[CREATOR_KEY];
	}

	void OnDestroy() {
		// An effect destroyed with its level, without finishing, stops listening as well.
		if (level != null) {
			level.tickEvent.RemoveListener(Tick);
		}
	}
}
