/*
 * Heals its actor when it eats one of the listed foods, and logs the heal if the player can see
 * it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MouryouCorpseEating : MonoBehaviour
{
    public GameObject[] hpRestoringFood; // for persistence reasons
    public List<int> hpRestoringFoodIds; // Prefab item ids
    private Actor actor;

    private void Start()
    {
        // The id list is rebuilt from the prefabs on every Start, replacing any list that was set
        // before.
        hpRestoringFoodIds = new List<int>();
        foreach (var food in hpRestoringFood) {
            hpRestoringFoodIds.Add(ItemIndex.GetItemCode(food));
        }

        actor = GetComponent<Actor>();
    }

    public void OnConsumed(int itemIndex)
    {
        // Any listed food restores exactly 1 hp, and any other item id does nothing.
        if (hpRestoringFoodIds.Contains(itemIndex))
        {
            actor.stats.hp.Change(1);

            if (actor.visibility.playerVisible) {
                EventManager.TriggerEvent("log", new Dictionary<string, object> {
                    { "message", "_subject _verb healed for _restoredHp hp." },
                    { "_subject", actor.GetName() },
                    { "_verb", "are|is" },
                    { "_restoredHp", "1" }
                });
            }

        }
    }
}
