/*
 * Each time EffectSomething runs, a damaged kodama standing on this tile is healed by a roll of
 * the healing dice, with a log line when the player can see it. The effect ends itself when the
 * actor that created it dies. This works through a "died" listener that is registered only while
 * the component is enabled.
 */
using UnityEngine;
using System.Collections.Generic;

public class KodamaGrass : Effect {
    public GameObject kodamaPrefab;

    private int kodamaIndex;
    private Dice healing;

    public override void Init(Actor creator, Level level) {
        base.Init(creator, level);
        healing = new Dice(1, 1);
        kodamaIndex = YokaiIndex.GetIndex(kodamaPrefab);
    }

    public void Init(Actor creator, Dice healing, Level level) {
        base.Init(creator, level);
        this.healing = healing;
        kodamaIndex = YokaiIndex.GetIndex(kodamaPrefab);
    }

    protected override void EffectSomething() {
        if (level == null) {
            return;
        }

        Actor who = level.ActorAt(transform.position);
        // Actors already at maximum hp are left alone, and so is every other yokai kind.
        if (who != null && who.yokaiIndex == kodamaIndex && who.stats.hp.currentValue < who.stats.hp.maximumValue) {
            int restoredHP = healing.Roll();
            who.stats.hp.Change(restoredHP);
            if (who.visibility.playerVisible) {
                EventManager.TriggerEvent("log", new Dictionary<string, object>() {
                { "message", "_subject _verb healed for _restoredHp hp." },
                { "_subject", who.GetName() },
                { "_verb", "are|is" },
                { "_restoredHp", restoredHP.ToString() }
            });
            }
        }
    }

    public override void SaveToDictionary(Dictionary<string, object> dict) {
        dict.Add("healing", healing);
    }

    public override void RestoreFromDictionary(Dictionary<string, object> dict) {

        healing = (Dice)dict["healing"];
        // The kodama index is not saved, so it is looked up again from the prefab.
        kodamaIndex = YokaiIndex.GetIndex(kodamaPrefab);


        
    }

    void OnEnable() {
        EventManager.StartListeningOneArg("died", SummonerDeathListener);
    }

    void OnDisable() {
        EventManager.StopListeningOneArg("died", SummonerDeathListener);
    }

    private void SummonerDeathListener(object actorIndex) {
        // The event argument is an actor index that is compared with the creator's index.
        if (creatorActorIndex == (int)actorIndex) {
            OnFinish();
        }
    }
}
