/*
 * Builds a NightmareField action from per-level damage and turns, with damage scaling switched on
 * only at Ability.MAX_LEVEL.
 */
using UnityEngine;

public class NightmareFieldAnimated : AbilityAction {
    private const string CLIP_NAME = "NightmareField";
    public GameObject nightmareEffect;
    public Dice[] damage;
    public int[] turns;

    public override void Init( params object[] args ) {
        action = new NightmareField( nightmareEffect, damage[ability.level], turns[ability.level], ability.level == Ability.MAX_LEVEL, FindActionDuration( CLIP_NAME ) );
    }

    public override string FillInTheBlanks( string description, int index ) {
        // {0} is the turn count and {1} the damage dice text.
        return string.Format( description, turns[index], damage[index].AsString() );
    }
}
