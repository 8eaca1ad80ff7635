using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A web that holds whoever walks into it Immobilized for stuckFor turns, unless the actor is
/// immune to webs. It holds one actor at a time and tears once its last catch has walked off.
/// </summary>
public class SpiderWeb : Effect {
	public int stuckFor;
	/// <summary>
	/// Status effect prefab (Immobilized) put on a caught actor.
	/// </summary>
	public GameObject immobilizedEffect;

	/// <summary>
	/// Catches left before the web tears; a plain web holds once.
	/// </summary>
	protected int durability = 1;
	/// <summary>
	/// actorIndex of the actor caught and still in the web, or -1.
	/// </summary>
	private int caughtIndex = -1;

	public void Init(int stuckFor, Level level) {
		Init(null, level);
		this.stuckFor = stuckFor;
	}

	protected override void EffectSomething() {
		Actor actor = level.ActorAt(transform.position);

		if (caughtIndex >= 0) {
			// Still struggling in the web.
			if (actor != null && actor.actorIndex == caughtIndex) {
				return;
			}

			// The last catch has got away (or died).
			caughtIndex = -1;
			durability--;
			if (durability <= 0) {
				OnFinish();
				return;
			}
		}

		if (actor == null || actor.status.isDead || actor.status.isImmuneToSpiderWeb) {
			return;
		}

		Catch(actor);
	}

	/// <summary>
	/// Holds the actor in place for stuckFor turns.
	/// </summary>
	protected virtual void Catch(Actor actor) {
		caughtIndex = actor.actorIndex;

		Immobilized stuck = (Immobilized)StatusEffectIndex.MakeStatusEffect(immobilizedEffect);
		stuck.Init(stuckFor);
		actor.GetComponent<ActiveEffects>().AddStatusEffect(stuck);

		if (actor.visibility.playerVisible) {
			EventManager.TriggerEvent("log", new Dictionary<string, object>() {
				{ "message", "_subject _verb stuck in a spider web." },
				{ "_subject", actor.GetName() },
				{ "_verb", "get|gets" }
			});
		}
	}

	public override void SaveToDictionary(Dictionary<string, object> dict) {
		dict.Add("stuckFor", stuckFor);
		dict.Add("durability", durability);
		dict.Add("caught", caughtIndex);
	}

	public override void RestoreFromDictionary(Dictionary<string, object> dict) {
		stuckFor = (int)dict["stuckFor"];
		durability = (int)dict["durability"];
		caughtIndex = (int)dict["caught"];
	}
}
