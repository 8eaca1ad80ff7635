/*
 * Drives a summoned Hibiki whose GetAction always returns a rest; it counts its turns through the
 * turn listener and kills itself once the count reaches its lifetime. Init ties it to a creator by
 * actor index and puts it on the neutral team of the creator's side. A "changed allegiance"
 * listener, registered in Start and removed on death, keeps that side in step. When something
 * other than its creator destroys it, the killer is logged and takes the stored damage. Creator
 * index, damage, lifetime and turn count are saved and restored.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class HibikiBrain : MonsterBrain, IPersistent, TurnExecutor.ITurnListener {

    private static string CREATOR_KEY = "creator";
    private static string DAMAGE_KEY = "damage";
    private static string LIFETIME_KEY = "lifetime";
    private static string COUNT_KEY = "count";

    /// <summary>
    /// Filled lazily from creatorIndex in OnDied; Init sets only the index.
    /// </summary>
    private Actor creator;
    private int damage;
    private int lifetime;
    
    /// <summary>
    /// Turns lived so far, compared against lifetime in TurnAction.
    /// </summary>
    private int count;
    private int creatorIndex;

    public HibikiBrain() { }

    public void Init(Actor creator, int damage, int lifetime) {
        this.damage = damage;
        this.lifetime = lifetime;

        // The creator's team is mapped to the neutral team of its side; the first assignment only
        // feeds the mapping.
        team = creator.Team;
        creatorIndex = creator.actorIndex;
        team = team == Constants.PLAYER_TEAM ? Constants.PLAYER_NEUTRAL_TEAM : Constants.MONSTER_NEUTRAL_TEAM;
        // Redraws the minimap symbol so the new team shows at once.
        actor.visibility.UpdateMinimapSymbolColor();

        // Restarts the count so the full lifetime runs from this Init.
        count = 0;
    }

    private void Start() {
        EventManager.StartListening("changed allegiance", ChangedAllegianceListener);
    }

    public override IAction GetAction() {
        return new RestAction();
    }
    
    public override void OnDied(Actor killer, Attack.DamageSource damageSource) {                
        // After a reload only the index is known, so the creator actor is looked up here before it
        // is compared with the killer.
        if (creator == null && creatorIndex >= 0)
            creator = actor.game.level.GetActorByIndex(creatorIndex);

        // The creator may destroy its own Hibiki without harm, and a killer that is missing or
        // already dead takes nothing.
        if (killer != null && !killer.status.isDead && creator != killer) {
            var messageDict = new Dictionary<string, object>();
            messageDict.Add("message", "_subject _verb _damage damage from destroying " + GetName() + ".");
            messageDict.Add("_subject", killer.GetName());
            messageDict.Add("_verb", "take|takes");
            messageDict.Add("_damage", damage.ToString());
            EventManager.TriggerEvent("log", messageDict);

            // The creator, not the Hibiki, is passed along with the stored damage.
            killer.TakeDamage(null, creator, damage, Attack.DamageType.Other);
        }

        // Unsubscribes so a dead Hibiki no longer reacts to allegiance changes.
        EventManager.StopListening("changed allegiance", ChangedAllegianceListener);
    }

    private void ChangedAllegianceListener(Dictionary<string, object> dict) {
        // Follows its creator when that actor changes side, with the same mapping.
        if (creatorIndex == (int)dict["actorIndex"]) {
            team = (int)dict["newTeam"];
            team = team == Constants.PLAYER_TEAM ? Constants.PLAYER_NEUTRAL_TEAM : Constants.MONSTER_NEUTRAL_TEAM;
            actor.visibility.UpdateMinimapSymbolColor();
        }
    }
    
    public override int GetTeam() {
        return team;
    }

    public int Priority { get { return Constants.BRAIN_PRIORITY; } }

    public override void SaveToDictionary(Dictionary<string, object> dictionary) {
        base.SaveToDictionary(dictionary);
        // Keys carry the BRAIN_KEY prefix; LoadFromDictionary reads back the same four and casts
        // each to int, so all must be present.
        dictionary.Add(BRAIN_KEY + CREATOR_KEY, creatorIndex);
        dictionary.Add(BRAIN_KEY + DAMAGE_KEY, damage);
        dictionary.Add(BRAIN_KEY + LIFETIME_KEY, lifetime);
        dictionary.Add(BRAIN_KEY + COUNT_KEY, count);
    }

    public override void LoadFromDictionary(Dictionary<string, object> dictionary) {
        base.LoadFromDictionary(dictionary);
        creatorIndex = (int)dictionary[BRAIN_KEY + CREATOR_KEY];
        damage = (int)dictionary[BRAIN_KEY + DAMAGE_KEY];
        lifetime = (int)dictionary[BRAIN_KEY + LIFETIME_KEY];
        count = (int)dictionary[BRAIN_KEY + COUNT_KEY];
    }

    public void TurnAction() {
        // Pre-increment: with lifetime 3 the third call brings count to 3 and sends Die; a
        // lifetime of 0 or 1 ends it on the first turn.
        if (++count >= lifetime) {
            SendMessage("Die");
        }
    }
}
