/*
 * Builds Torment from the per-level arrays indexed by ability.level and uses the Intimidate clip
 * for its duration. Scaling is on only at Ability.MAX_LEVEL, and every array needs an entry for
 * each level.
 */
using UnityEngine;

public class TormentAnimated : AbilityAction
{
    const string CLIP_NAME = "Intimidate";
    public GameObject bleeding;
    public int[] hpLossOnTurn;
    public int[] hpLossOnMovement;
    public int[] turns;

    public override void Init(params object[] args)
    {
        action = new Torment(bleeding, hpLossOnTurn[ability.level], hpLossOnMovement[ability.level], turns[ability.level], ability.level == Ability.MAX_LEVEL, FindActionDuration(CLIP_NAME));
    }

    public override string FillInTheBlanks(string description, int index) {
        return string.Format(description, hpLossOnTurn[index], hpLossOnMovement[index], turns[index]);
    }
}
