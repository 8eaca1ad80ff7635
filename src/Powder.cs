/*
 * Powders change an actor when used. UsablePowder routes OnUse to the Powder on the same object,
 * playing the item's sound first. Each subclass calls the base TakeEffect before its own effect.
 * That effect either logs a message through the "log" event and changes hp or sp, or builds a
 * status effect from a prefab through StatusEffectIndex, initialises it and adds it to the actor's
 * ActiveEffects.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Base of the powders: every powder the player takes is counted in the lifetime stats before its
/// own effect.
/// </summary>
public class Powder : MonoBehaviour
{
	public virtual void TakeEffect(Actor actor)
	{
		if (actor.brain.IsPlayer()) {
			Stats stats = actor.game.stats;
			// Passes the powdersConsumed counter and this powder's item code to BumpUpCounter; it
			// needs an Item on the same object.
			stats.BumpUpCounter(stats.powdersConsumed, GetComponent<Item>().itemIndex);
		}
	}
}

public class BrainPowder : Powder
{
	public int bonusSp;

	public override void TakeEffect(Actor actor)
	{
		base.TakeEffect(actor);

		Dictionary<string, object> blackboard = new Dictionary<string, object>();
		blackboard.Add("message", "You are filled with spirit energy!");
		blackboard.Add("type", Log.LogType.FEELINGS);
		EventManager.TriggerEvent("log", blackboard);

		actor.stats.sp.Change(bonusSp);
	}
}

public class EyePowder : Powder
{
	public GameObject invisible;
	public int duration;
	public int damageMultiplier;
	public int evasionBonus;

	public override void TakeEffect(Actor actor)
	{
		base.TakeEffect(actor);
		
		// The prefab must yield an Invisible, since the result is cast to one before Init.
		Invisible invisibleEffect = (Invisible)StatusEffectIndex.MakeStatusEffect(invisible);
		invisibleEffect.Init(damageMultiplier, evasionBonus, duration);
		
		actor.GetComponent<ActiveEffects>().AddStatusEffect(invisibleEffect);
	}
}

public class HeartPowder : Powder
{
	public int bonusHp;

	public override void TakeEffect(Actor actor)
	{
		base.TakeEffect(actor);
		
		Dictionary<string, object> blackboard = new Dictionary<string, object>();
		blackboard.Add("message", "You feel healthier.");
		blackboard.Add("type", Log.LogType.FEELINGS);
		EventManager.TriggerEvent("log", blackboard);
		
		actor.stats.hp.Change(bonusHp);
	}
}

public class LiverPowder : Powder
{
	public GameObject liverPowderEffect;
	public float chanceToResistNegativeEffects;
	public int duration;
	
	public override void TakeEffect(Actor actor)
	{
		base.TakeEffect(actor);
		
		Dictionary<string, object> blackboard = new Dictionary<string, object>();
		blackboard.Add("message", "You feel purified.");
		blackboard.Add("type", Log.LogType.FEELINGS);
		EventManager.TriggerEvent("log", blackboard);
		
		ActiveEffects effects = actor.GetComponent<ActiveEffects>();
		// Clearing comes before adding, so the new LiverPowderEffect is never among the effects
		// this call removes.
		effects.RemoveStatusEffects(true);

		LiverPowderEffect liverEffect = (LiverPowderEffect)StatusEffectIndex.MakeStatusEffect(liverPowderEffect);
		liverEffect.Init(chanceToResistNegativeEffects, duration);
		effects.AddStatusEffect(liverEffect);
	}
}

public class LungPowder : Powder
{
	public GameObject hasted;
	public int duration;

	public override void TakeEffect(Actor actor)
	{
		base.TakeEffect(actor);
		
		Hasted hastedEffect = (Hasted)StatusEffectIndex.MakeStatusEffect(hasted);
		hastedEffect.Init(null, duration);

		actor.GetComponent<ActiveEffects>().AddStatusEffect(hastedEffect);
	}
}

public class MixedPowder : Powder
{
	public int bonusHp;
	public int bonusSp;

	public override void TakeEffect(Actor actor)
	{
		base.TakeEffect(actor);
		
		Dictionary<string, object> blackboard = new Dictionary<string, object>();
		blackboard.Add("message", "You feel healthier AND filled with spirit energy.");
		blackboard.Add("type", Log.LogType.FEELINGS);
		EventManager.TriggerEvent("log", blackboard);
		
		actor.stats.hp.Change(bonusHp);
		actor.stats.sp.Change(bonusSp);
	}
}

/// <summary>
/// RequireComponent makes Unity keep a Powder on the same object, so Start finds one.
/// </summary>
[RequireComponent (typeof (Powder))]
public class UsablePowder : Usable
{
	private Powder powder;

	void Start()
	{
		// The Powder is cached in Start; OnUse depends on it having run.
		powder = GetComponent<Powder>();
	}
	
	public override void OnUse(Actor actor)
	{
		// With no sound set, the "play sfx" event is skipped.
		if (sound != null) {
			EventManager.TriggerEventOneArg("play sfx", sound);
		}
		
		powder.TakeEffect(actor);
	}
}
