/*
 * Holds one power's per-level data (costs, cooldowns, hunger, minimum actor level and texts). On
 * Awake, when a name key is set, it replaces the name, description and per-level texts with
 * localized strings. Each per-level text goes through the sibling AbilityAction's FillInTheBlanks
 * with its level index, so values from that action's arrays are inserted.
 */
using UnityEngine;
using UnityEngine.UI;

public class Ability : MonoBehaviour {

    public int level;
    public int activeCooldown;

    public string abilityName;
    public string abilityNameKey;

    public bool upgradable;
    public bool showInPowers;
    /// <summary>
    /// Animated actions compare the current level with this value to turn on scaling.
    /// </summary>
    public static int MAX_LEVEL = 3;

    [Multiline]
    public string description;
    public string descriptionKey;
    [Multiline]
    public string[] levelSpecific;
    public string[] levelSpecificKeys;
    public int[] actorMinLevel;
    public int[] cost;
    public int[] hpCost;
    public int[] cooldown;
    public int[] hunger;

    void Awake()
    {
        if (this.abilityNameKey != null && this.abilityNameKey != string.Empty)
        {
            this.abilityName = LocalizationManager.instance.GetLocalizedValue(this.abilityNameKey);
            this.description = LocalizationManager.instance.GetLocalizedValue(this.descriptionKey);
            AbilityAction abilityAction = this.GetComponent<AbilityAction>();
            // The array is rebuilt from the keys, so texts typed in the inspector are replaced,
            // and levelSpecificKeys must be set when a name key is.
            this.levelSpecific = new string[this.levelSpecificKeys.Length];
            int i = 0;
            foreach(string levSpec in this.levelSpecificKeys)
            {
                levelSpecific[i] = abilityAction.FillInTheBlanks(LocalizationManager.instance.GetLocalizedValue(levSpec), i);
                i++;
            }
        }
    }
}
