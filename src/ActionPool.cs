/*
 * Keeps an actor's instantiated actions: slot 0 is the attack and the later slots are powers, each
 * a hidden child instance of an inspector prefab. Awake and AddAction both instantiate, number the
 * slot, set the trigger "Ability" plus that number and link any AbilityAction back to this pool.
 * onActionsUpdated fires when powers are added or cooldowns change. Each power's level and
 * cooldown are saved and restored as a two-column int array.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Events;

public class ActionPool : MonoBehaviour, IPersistent {

    private const string KEY = "action pool";

    /// <summary>
    /// Slot numbers in the pool, where the attack occupies slot 0.
    /// </summary>
    public static int ATTACK = 0;
    public static int ABILITY1 = 1;
    public static int ABILITY2 = 2;
    public static int ABILITY3 = 3;
    public static int ABILITY4 = 4;
    public static int ABILITY5 = 5;

    public AnimatedAction[] actions;
    public UnityEvent onActionsUpdated;
    /// <summary>
    /// Instances built from the prefabs in actions; GetAction and GetAbilities read this array, not
    /// actions.
    /// </summary>
    AnimatedAction[] pool;

    void Awake()
    {
        this.pool = new AnimatedAction[actions.Length];
        for (int i = 0; i < actions.Length;i++ )
        {
            AnimatedAction action = Instantiate(this.actions[i], Vector3.zero, Quaternion.identity);
            action.GetComponent<SpriteRenderer>().enabled = false;
            action.transform.SetParent(this.transform);
            // The loop index becomes the slot number, so prefab order in the inspector fixes each
            // power's slot and trigger name.
            action.actionIndex = i;
            action.SetTrigger("Ability" + i);
            pool[i] = action;

            AbilityAction abilityAction = action.GetComponent<AbilityAction>();
            if(abilityAction != null)
            {
                abilityAction.actionPool = this;
            }
        }

        // Made here only when none was serialized, so listeners added in the inspector are kept.
        if (this.onActionsUpdated == null)
            this.onActionsUpdated = new UnityEvent();
    }

    /// <summary>
    /// Copies the pool into an array one longer and appends the new instance at the old length; a
    /// pool of 3 gives the new power slot 3 and trigger Ability3. The prefab array actions is not
    /// extended, so CreateAbilities does not see the addition.
    /// </summary>
    public void AddAction(AnimatedAction newAction)
    {
        int abilityCount = this.pool.Length;
        AnimatedAction[] newActions = new AnimatedAction[abilityCount + 1];
        for (int i = 0; i < abilityCount; i++)
        {
            newActions[i] = this.pool[i];
        }

        AnimatedAction action = Instantiate(newAction, Vector3.zero, Quaternion.identity);
        action.GetComponent<SpriteRenderer>().enabled = false;
        action.transform.SetParent(this.transform);
        action.actionIndex = abilityCount;
        action.SetTrigger("Ability" + abilityCount);
        newActions[abilityCount] = action;

        AbilityAction abilityAction = action.GetComponent<AbilityAction>();
        if (abilityAction != null)
        {
            abilityAction.actionPool = this;
        }

        this.pool = newActions;

        this.onActionsUpdated.Invoke();
    }

    /// <summary>
    /// Returns null for an index past the end; a negative index is not checked here.
    /// </summary>
    public AnimatedAction GetAction(int actionIndex)
    {
        if(actionIndex < pool.Length)
        {
            return pool[actionIndex];
        }

        return null;
    }

    /// <summary>
    /// Slot 0 is skipped, so a pool of 4 yields the abilities in slots 1 to 3; a slot without an
    /// Ability component gives a null entry.
    /// </summary>
    public Ability[] GetAbilities()
    {
        // Sized from the pool, so powers added later by AddAction are returned and saved too.
        Ability[] abilities = new Ability[pool.Length-1]; //The -1 is for not including ATTACK as an ability
        for(int i = 0; i < abilities.Length;i++)
        {
            abilities[i] = this.pool[i+1].GetComponent<Ability>();
        }

        return abilities;
    }

    /// <summary>
    /// Reads the Ability components of the prefabs rather than of the instances, so it returns
    /// their inspector values.
    /// </summary>
    public Ability[] CreateAbilities()
    {
        Ability[] abilities = new Ability[actions.Length - 1]; //The -1 is for not including ATTACK as an ability
        for (int i = 0; i < abilities.Length; i++)
        {
            abilities[i] = this.actions[i + 1].GetComponent<Ability>();
        }

        return abilities;
    }

    /// <summary>
    /// Row i holds the level and then the active cooldown of ability i; two powers at levels 1 and
    /// 0, the first with cooldown 2, give {{1,2},{0,0}}.
    /// </summary>
    public void SaveToDictionary(Dictionary<string, object> dictionary)
    {
        Ability[] abilities = GetAbilities();
        int length = abilities.Length;
        int[,] toSave = new int[length, 2];

        int i = 0;
        foreach (Ability ability in abilities)
        {
            toSave[i, 0] = ability.level;
            toSave[i++, 1] = ability.activeCooldown;
        }

        // Dictionary.Add throws if the key is already present, so each dictionary can take only
        // one save.
        dictionary.Add(KEY, toSave);
    }

    /// <summary>
    /// Restores rows by slot order, so slots must be in the same order as at save time.
    /// </summary>
    public void LoadFromDictionary(Dictionary<string, object> dictionary)
    {
        int[,] toLoad = (int[,]) dictionary[KEY];
        Ability[] abilities = GetAbilities();
        for (int i = 0, length = toLoad.GetLength(0); i < length; i++ )
        {
            // Stops at whichever is shorter: extra saved rows are ignored, and powers without a
            // row keep their current values.
            if (i == abilities.Length)
            {
                break;
            }

            abilities[i].level = toLoad[i, 0];
            abilities[i].activeCooldown = toLoad[i, 1];
        }
    }
}
