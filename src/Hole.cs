/*
 * Turns a pit into a burial spot for mouryou. When HandleItem gets an item matching a corpse
 * prefab and a living mouryou stands here, the corpse is destroyed. The mouryou then loses energy,
 * heals and may gain a buff, and this hole is replaced by a filled-pit effect. Start converts the
 * prefabs into item codes and a yokai index, so HandleItem needs Start to have run first. Init or
 * RestoreFromDictionary supplies the heal dice and buff values used by the burial.
 */
using UnityEngine;
using System.Collections.Generic;

public class Hole : Effect {
    public GameObject[] corpses;
    public GameObject filledHole;
    public GameObject mouryou;
    public GameObject graveDiggerEffect;

    /// <summary>
    /// Length of a burial in turns; it is also printed in the log message, giving "x3".
    /// </summary>
    static int TURNS = 3;

    private Dice hp;
    private int buff;
    private int buffDuration;

    private int[] corpseIndices;
    private int mouryouIndex;

	// Use this for initialization
    void Start() {
        int numCorpses = corpses.Length;
        corpseIndices = new int[numCorpses];

        for (int i = 0; i < numCorpses; i++) {
            corpseIndices[i] = ItemIndex.GetItemCode(corpses[i]);
        }

        mouryouIndex = YokaiIndex.GetIndex(mouryou);
    }

    public override void Init(Actor creator, Level level) {
        base.Init(creator, level);

        hp = new Dice(1, 3);
        buff = 1;
        buffDuration = 10;
    }

    public void Init(Actor creator, Dice hp, int buff, int buffDuration, Level level) {
        base.Init(creator, level);

        this.hp = hp;
        this.buff = buff;
        this.buffDuration = buffDuration;
    }

    public override bool HandleItem(Item item) {
        Actor mouryou = level.ActorAt(transform.position);

        // not a mouryou or dead
        if (mouryou.yokaiIndex != mouryouIndex || mouryou.status.isDead) {
            return false;
        }

        for (int i = 0; i < corpseIndices.Length; i++) {
            if (item.itemIndex == corpseIndices[i]) {
                Destroy(item.gameObject);

                // Energy drops by (TURNS - 1) times speed, so a Speed() of 10 costs 20 energy.
                mouryou.energy.energy -= (TURNS - 1) * mouryou.stats.Speed();
                mouryou.stats.hp.Change(hp.Roll());

                // A buff of 0 or less skips the status effect entirely.
                if (buff > 0) {
                    Buffed grave = (Buffed)StatusEffectIndex.MakeStatusEffect(graveDiggerEffect);
                    grave.Init(buff, buff, buffDuration);
                    mouryou.GetComponent<ActiveEffects>().AddStatusEffect(grave);
                }

                EventManager.TriggerEvent("log", new Dictionary<string, object>() {
                { "message", "_subject _verb remains x" + TURNS + "." },
                { "_subject", mouryou.GetName() },
                { "_verb", "bury|buries" }
            });

                // done
                Effect filledPit = EffectIndex.MakeEffect(filledHole, mouryou.transform.position);
                filledPit.Init(mouryou, level);
                level.AddEffect(filledPit);


                mouryou.game.stats.corpsesBuried++;
                Persistence.SaveStats(mouryou.game.stats);

                // The hole removes and destroys itself after placing the filled pit, so it cannot
                // take a second corpse.
                level.RemoveEffect(this);
                Destroy(gameObject);
                return true;
            }
        }

        return false;
    }

    public override void SaveToDictionary(Dictionary<string, object> dict) {
        dict.Add("hp", hp);
        dict.Add("buff", buff);
        dict.Add("buffDuration", buffDuration);
    }

    public override void RestoreFromDictionary(Dictionary<string, object> dict) {
        // hp has no fallback and must be present, while buff and buffDuration fall back to the 1
        // and 10 used by the short Init.
        hp = (Dice)dict["hp"];

        if (dict.ContainsKey("buff")) {
            buff = (int)dict["buff"];
        }
        else {
            buff = 1;
        }

        if (dict.ContainsKey("buffDuration")) {
            buffDuration = (int)dict["buffDuration"];
        } else {
            buffDuration = 10;
        }
    }
}
