/*
 * Creates Hirune from this level's hp and turn count, with scaling turned on only at
 * Ability.MAX_LEVEL. In the described text, turns fill {0} and hp fills {1}.
 */
using UnityEngine;

public class HiruneAnimated : AbilityAction {

    private const string CLIP_NAME = "Nap";

    public GameObject hiruneEffect;
    public int[] hp;
    public int[] turns;

    public override void Init(params object[] args)
    {
        action = new Hirune(hiruneEffect, hp[ability.level], turns[ability.level], (ability.level == Ability.MAX_LEVEL), FindActionDuration(CLIP_NAME));
    }

    public override string FillInTheBlanks(string description, int index)
    {
        return string.Format(description, turns[index], hp[index]);
    }
}
