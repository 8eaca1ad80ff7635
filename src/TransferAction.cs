/*
 * Moves the actor between floors using the stairs under it, but only when those stairs lead in the
 * requested direction. A negative destination fires the ascension event and fails instead.
 */
using UnityEngine;

public class TransferAction : Action {
	
	public int direction;
	
	const string DOWN_NOPE = "You can't go down here!";
    const string UP_NOPE = "You can't go up here!";
    const string DOWN_OK = "You descend to floor ";
    const string UP_OK = "You ascend to floor ";

    public TransferAction (int direction)
	{
		this.direction = direction;
		this.duration = 0.5f;
	}

	public override ActionResult  OnPerform ()
	{
		Stairs stairs = null;
		
		if(!game.level.stairsByTile.TryGetValue(actor.transform.position, out stairs) || direction != stairs.direction) {
			// A direction of 1 is treated as down for the refusal message.
			EventManager.TriggerEvent("log", new System.Collections.Generic.Dictionary<string, object>{{"message", direction == 1 ? DOWN_NOPE : UP_NOPE}});
			return Fail();
		}

		if(stairs.destination < 0) {
			EventManager.TriggerEventNoArgs("ascension");
			return Fail();
		}

		// Sets an unbounded block before the level change starts.
		gameResult.infiniteBlock = true;
		game.ChangeLevel(stairs, direction);

		return Succeed();
	}

    public static void Log(int direction, int destination)
    {
        // The destination is shown one-based, so destination 2 logs floor 3.
        EventManager.TriggerEvent("log", new System.Collections.Generic.Dictionary<string, object> { { "message", (direction == 1 ? DOWN_OK : UP_OK) + (destination + 1) + "." } });
    }
}
