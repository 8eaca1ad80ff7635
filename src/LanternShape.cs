/*
 * Action that puts an Objectified status effect on the performing actor and always succeeds. The
 * effect is built from the given prefab and initialised with an HP restore time and calories per
 * turn, and the caller supplies the duration.
 */
using UnityEngine;

public class LanternShape : Action {
    GameObject lanternizedObject;
    int hpRestoreTime;
    int caloriesPerTurn;

    public LanternShape( GameObject lanternizedObject, int hpRestoreTime, int caloriesPerTurn, float duration ) {
        this.lanternizedObject = lanternizedObject;
        this.hpRestoreTime = hpRestoreTime;
        this.caloriesPerTurn = caloriesPerTurn;
        this.duration = duration;
    }

    override public ActionResult OnPerform() {
        Objectified objectified = (Objectified)StatusEffectIndex.MakeStatusEffect( lanternizedObject );
        objectified.Init( hpRestoreTime, caloriesPerTurn );
        actor.GetComponent<ActiveEffects>().AddStatusEffect( objectified );

        return Succeed();
    }
}
