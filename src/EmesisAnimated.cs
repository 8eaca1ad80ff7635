/*
 * Creates Emesis from this level's damage dice and pool count, with scaling turned on only at
 * Ability.MAX_LEVEL. In the described text, the count fills {0} and the dice text fills {1}.
 */
using UnityEngine;

public class EmesisAnimated : AbilityAction {

    private const string CLIP_NAME = "ShadowTrap";

    public GameObject slimyPool;
    public Dice[] damage;
    public int[] count;

    public override void Init(params object[] args)
    {
        action = new Emesis(slimyPool, damage[ability.level], count[ability.level], (ability.level == Ability.MAX_LEVEL), FindActionDuration(CLIP_NAME));
    }

    public override string FillInTheBlanks(string description, int index)
    {
        return string.Format(description, count[index], damage[index].AsString());
    }
}
