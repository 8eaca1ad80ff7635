/*
 * Attacks the defender at defenderIndex through actor.AttackAnother and, when the actor is in the
 * field of view, sends OnSoundEvent with a hit or miss sound. It reports success even on a miss.
 */
using UnityEngine;

public class AttackAction : Action {

    public int defenderIndex;

    public AttackAction(int defenderIndex)
    {
        this.defenderIndex = defenderIndex;
    }

    public override ActionResult OnPerform()
    {
        Attack.Info info = actor.AttackAnother(this, defenderIndex);

        if(actor.visibility.inFov)
        {
            actor.SendMessage("OnSoundEvent", info.hit ? SoundGenerator.Sounds.MELEEATTACKHIT:
                SoundGenerator.Sounds.MELEEATTACKMISS, SendMessageOptions.DontRequireReceiver);
        }
        return Succeed();
    }
}
