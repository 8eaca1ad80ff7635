/*
 * Builds a LanternShape action from the per-level values and the Lanternize clip length.
 */
using UnityEngine;

public class LanternShapeAnimated : AbilityAction {

    const string CLIP_NAME = "Lanternize";
    public GameObject lanternized;
    public int[] hpRestoreTime;
    public int[] caloriesPerTurn;

    override public void Init( params object[] args ) {
        action = new LanternShape( lanternized, hpRestoreTime[ability.level], caloriesPerTurn[ability.level], FindActionDuration( CLIP_NAME ) );
    }

    override public string FillInTheBlanks( string description, int index ) {
        // Only values above 1 fill {0}, so a value of 3 is formatted in while 1 returns the
        // description as written.
        if ( hpRestoreTime[index] > 1 ) {
            return string.Format( description, hpRestoreTime[index] );
        }
        return description;
    }
}
