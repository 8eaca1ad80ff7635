/*
 * Tracks the charge-up of an ability. StartCharging puts a ChargingAbility status effect lasting
 * turns[level] on the actor, and StopCharging removes it. ChargingComplete queues the pooled
 * action as the actor's next action and raises a one-shot ready flag for IsReady to consume. The
 * flag and the action index are saved per ability name, and loading a ready state runs
 * ChargingComplete again.
 */
using System.Collections.Generic;
using UnityEngine;

public class Charging : MonoBehaviour, IPersistent {

    public GameObject chargingStatusEffect;
    /// <summary>
    /// Charge length for each ability level; StartCharging indexes it with ability.level, so it
    /// needs an entry for every level the ability can reach.
    /// </summary>
    public int[] turns;

    private bool isReady;
    private int actionIndex;

    private int chargingStatusEffectIndex;
    private Ability ability;

    private void Start() {
        if ( ability == null ) {
            ability = GetComponent<Ability>();
        }
        chargingStatusEffectIndex = StatusEffectIndex.GetIndex( chargingStatusEffect );
    }

    /// <summary>
    /// Returns true once per completion: after ChargingComplete the first call gets true and clears
    /// the flag, and a second call gets false.
    /// </summary>
    public bool IsReady() {
        if ( isReady ) {
            isReady = false;  // This gets polled and then whatever method handled it can consume it.
            return true;
        }
        return false;
    }

    // This is a hack for when spell charging is interrupted, resetting the status for future use
    public void ResetReady() {
        isReady = false;
    }

    public void StartCharging( Actor actor, int actionIndex ) {
        ChargingAbility chargingAbility = (ChargingAbility)StatusEffectIndex.MakeStatusEffect( chargingStatusEffect );
        chargingAbility.Init( actor, actionIndex, turns[ability.level] );
        actor.GetComponent<ActiveEffects>().AddStatusEffect( chargingAbility );
    }

    public void ChargingComplete( int actionIndex ) {
        // Looks for the Actor on this object or a parent and initialises the pooled action with
        // null for the player, which leaves targeting to them, and with TargetingPart.NOT_NEEDED
        // for anyone else.
        Actor actor = GetComponentInParent<Actor>();
        AnimatedAction chargedAction = actor.actionPool.GetAction( actionIndex );
        if ( actor.brain.IsPlayer() ) {
            chargedAction.Init( null );
        } else {
            chargedAction.Init( TargetingPart.NOT_NEEDED );
        }
        // isObject is cleared only around SetNextAction and is then set to true, whatever its
        // value was before.
        actor.status.isObject = false;
        actor.brain.SetNextAction( chargedAction );
        actor.status.isObject = true;
        isReady = true;

        this.actionIndex = actionIndex;
    }

    public void StopCharging( Actor actor ) {
        ActiveEffects effects = actor.GetComponent<ActiveEffects>();
        effects.RemoveStatusEffect( chargingStatusEffectIndex );
        effects.UpdateEffects();
    }

    private const string KEY_READY = "charging ready";
    private const string KEY_INDEX = "charging index";

    public void SaveToDictionary( Dictionary<string, object> dictionary ) {
        if ( ability == null ) {
            ability = GetComponent<Ability>();
        }
        // Keys carry the abilityName prefix so several Charging components can share one
        // dictionary; Dictionary.Add throws if a key is already present.
        dictionary.Add( ability.abilityName + KEY_READY, isReady );
        dictionary.Add( ability.abilityName + KEY_INDEX, actionIndex );
    }

    public void LoadFromDictionary( Dictionary<string, object> dictionary ) {
        if ( ability == null ) {
            ability = GetComponent<Ability>();
        }
        object readyValue;
        if ( dictionary.TryGetValue( ability.abilityName + KEY_READY, out readyValue ) ) {
            isReady = (bool)readyValue;
        }
        object indexValue;
        if ( dictionary.TryGetValue( ability.abilityName + KEY_INDEX, out indexValue ) ) {
            actionIndex = (int)indexValue;
        }
        // Missing keys leave the current values. A restored ready state queues the stored action
        // again through ChargingComplete, which sets isReady once more.
        if ( isReady ) {
            ChargingComplete( actionIndex );
        }
    }
}
