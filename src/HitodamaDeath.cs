using UnityEngine;

public class HitodamaDeath : MonoBehaviour {
    public int hitodamaIndex;

	public bool isDisabled;

	/// <summary>
	/// Revives the player as the hitodamaIndex yokai, carrying over the inventory, hunger and brain
	/// state.
	/// </summary>
	public void Died() {
		// A monster of this yokai dies for good: only the player is revived.
		if (isDisabled || !GetComponent<Actor>().brain.IsPlayer())
			return;

		// HooDeath runs the revival instead when it is present.
		if (GetComponent<HooDeath> () != null)
			return;

		Actor actor = GetComponent<Actor> ();
		Level level = actor.game.level;
		
		Actor npc = YokaiIndex.MakeYokai (hitodamaIndex);
		// isDead stays true while items are added and is cleared afterwards.
		npc.status.isDead = true;
		npc.GetComponent<Inventory> ().AddBunchOfItems (actor.GetComponent<Inventory> ().RemoveAllItems ());
        npc.GetComponent<Hunger>().Sync(actor.GetComponent<Hunger>());
        npc.status.isDead = false;
		actor.game.MakeMonsterIntoPlayer (npc);
		// Full energy lets the revived actor act at once.
		npc.energy.energy = Energy.ACTION_COST;
		npc.InitOnLevel (actor.game, level, actor.transform.position);
		
		PlayerBrain newBrain = (PlayerBrain) npc.brain;
		newBrain.OnPositionChanged (Vector3.zero);
        newBrain.Sync((PlayerBrain) actor.brain);
        // The new body starts at its first level, with no points to spend.
        newBrain.points = 0;
        EventManager.TriggerEventOneArg("ability points", 0);
	}
}
