/*
 * Creates Fade from this level's turns, damage multiplier and evasion bonus, with a duration 0.1
 * seconds longer than the Disappear clip.
 */
using UnityEngine;

public class FadeAnimated : AbilityAction {

    private const string CLIP_NAME = "Disappear";

    public GameObject invisible;
    public int[] turns;
    public int[] damageMultiplier;
    public int[] evasionBonus;

    public override void Init(params object[] args)
    {
        action = new Fade(invisible, turns[ability.level], damageMultiplier[ability.level], evasionBonus[ability.level], FindActionDuration(CLIP_NAME) + 0.1f);
    }

    public override string FillInTheBlanks(string description, int index)
    {
        // Level 0 text takes only turns and evasion; higher levels also get the damage multiplier
        // as {2}.
        if(index > 0)
        {
            return string.Format(description, turns[index], evasionBonus[index], damageMultiplier[index]);
        }
        else
        {
            return string.Format(description, turns[index], evasionBonus[index]);
        }
    }
}
