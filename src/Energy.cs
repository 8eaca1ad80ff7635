using UnityEngine;
using System;

/// <summary>
/// Actors gain energy equal to their speed each tick and may act once they hold ACTION_COST; energy
/// left over carries into the next turn.
/// </summary>
public class Energy : MonoBehaviour {
	const int MIN_SPEED = 0;
	const int NORMAL_SPEED = 100;
	const int MAX_SPEED = 200;
	
	/** 
	 * the amount of energy this Actor currently has.
	 * Decreases when performing an action.
	 * Increases when gaining 1 speed and speed > 0
	 */
	public int energy;
	
	public static int ACTION_COST = 200;

	[Serializable]
	public class Snapshot {
		public int energy;

		public Snapshot(Energy energy) {
			this.energy = energy.energy;
		}
	}

	public void Restore(Snapshot snapshot) {
		this.energy = snapshot.energy;
	}
	
	public bool CanTakeTurn() {
		// With ACTION_COST 200, speed 100 acts every second tick and speed 200 acts every tick.
		return this.energy >= ACTION_COST;
	}

	/** returns true if the actor can now do an action */
	public bool Gain(int speed) {
		this.energy += speed;
		return this.CanTakeTurn ();
	}
	
	public void Spend(int energy) {
		this.energy -= energy;
	}
	
	public Snapshot TakeSnapshot() {
		return new Snapshot (this);
	}
}
