/*
 * Leveling up only writes a log message, and only when the player can see the actor.
 */
using System.Collections.Generic;
using UnityEngine;

public class NekomataDemonCharacterProgression : CharacterProgression
{
    public override void LevelUp() {
        Actor myActor = GetComponent<Actor>();
        // The logger fills _subject and _verb in the message from this dictionary.
        if (myActor.visibility.playerVisible) {
            EventManager.TriggerEvent("log", new Dictionary<string, object> {
                { "message", "_subject _verb Hitodama once and for all." },
                { "_subject", myActor.GetName() },
                { "_verb", "destroy|destroys" }
            });
        }
    }
}
