/*
 * Each EffectSomething call damages any actor on this tile that is not a kodama. The damage is the
 * dice roll minus the victim's armour, and it is credited to the creator. A sound and a log line
 * follow only when the player can see the victim. The shrub ends itself when its creator dies,
 * through a "died" listener registered while it is enabled.
 */
using UnityEngine;
using System.Collections.Generic;

public class KodamaShrub : Effect {
    public GameObject kodamaPrefab;
    public AudioClip sfx;

    private int kodamaIndex;
    private Dice damage;

    public override void Init(Actor creator, Level level) {
        base.Init(creator, level);
        damage = new Dice(1, 3);
        kodamaIndex = YokaiIndex.GetIndex(kodamaPrefab);
    }

    public void Init(Actor creator, Dice damage, Level level) {
        base.Init(creator, level);
        this.damage = damage;
        kodamaIndex = YokaiIndex.GetIndex(kodamaPrefab);
    }

    protected override void EffectSomething() {
        if (level == null) {
            return;
        }

        Actor who = level.ActorAt(transform.position);
        if (who != null && who.yokaiIndex != kodamaIndex) {
            // Armour can cancel a hit: a roll of 2 against armour 3 gives max(0, -1) = 0, which
            // selects the no-damage message.
            int dealtDamage = Mathf.Max(0, damage.Roll() - who.stats.Armour());
            string message = "_subject _verb mauled by a living shrub for _damage damage.";
            if (dealtDamage == 0) {
                message = "_subject _verb mauled by a living shrub, but _verb2 no damage.";
            } 
            // TakeDamage is called even when the amount is 0.
            who.TakeDamage(null, creator, dealtDamage);
            if (who.visibility.playerVisible) {
                EventManager.TriggerEventOneArg("play sfx", sfx);
                EventManager.TriggerEvent("log", new Dictionary<string, object>() {
                { "message", message},
                { "_subject", who.GetName() },
                { "_verb", "are|is" },
                { "_verb2", "take|takes" },
                { "_damage", dealtDamage.ToString() }
            });
            }
        }
    }

    public override void SaveToDictionary(Dictionary<string, object> dict) {
        dict.Add("damage", damage);
    }

    public override void RestoreFromDictionary(Dictionary<string, object> dict) {

        damage = (Dice)dict["damage"];
        // Saved data holds only the dice, so the kodama index comes from the prefab again.
        kodamaIndex = YokaiIndex.GetIndex(kodamaPrefab);

    }

    void OnEnable() {
        EventManager.StartListeningOneArg("died", SummonerDeathListener);
    }

    void OnDisable() {
        EventManager.StopListeningOneArg("died", SummonerDeathListener);
    }

    private void SummonerDeathListener(object actorIndex) {
        if (creatorActorIndex == (int)actorIndex) {
            OnFinish();
        }
    }
}
