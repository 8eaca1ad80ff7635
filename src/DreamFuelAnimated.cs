/*
 * Builds DreamFuel from this level's calories, base taste and sleep extension, plus a taste drawn
 * at random from all tastes, so the flavor text can change with each use. The sleep status index
 * is looked up once, in Start, from the sleeping prefab.
 */
using UnityEngine;

public class DreamFuelAnimated : AbilityAction {

    private const string CLIP_NAME = "DevourNightmares";

    public GameObject sleeping;
    public int[] calories;
    public string[] tastes;
    public string[] baseTastes;
    public int[] sleepExtension;
    int sleepingStatusEffectIndex;

    void Start()
    {
        this.sleepingStatusEffectIndex = StatusEffectIndex.GetIndex(this.sleeping);
    }

    public override void Init(params object[] args)
    {
        action = new DreamFuel(calories[ability.level], tastes[Random.Range(0, tastes.Length)],
            baseTastes[ability.level], sleepExtension[ability.level], sleepingStatusEffectIndex, FindActionDuration(CLIP_NAME));
    }

    public override string FillInTheBlanks(string description, int index)
    {
        // The sleep extension for the described level fills {0}.
        return string.Format(description, this.sleepExtension[index]);
    }
}
