/*
 * Builds IronMaiden with the damage fraction and turn count for the current ability level.
 * FillInTheBlanks shows the fraction as a percentage, so 0.25 becomes 25.
 */
using UnityEngine;

public class IronMaidenAnimated : AbilityAction
{
    const string CLIP_NAME = "IronMaiden";
    public GameObject ironMaiden;
    public float[] damagePart;
    public int[] turns;

    public override void Init(params object[] args)
    {
        action = new IronMaiden(ironMaiden, damagePart[ability.level], turns[ability.level], FindActionDuration(CLIP_NAME));
    }

    public override string FillInTheBlanks(string description, int index) {
        return string.Format(description, damagePart[index] * 100.0f, turns[index]);
    }
}
