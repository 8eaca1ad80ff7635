/*
 * Base for items that act each turn, either lying in a level or carried in an inventory; both
 * hooks do nothing here.
 */
using UnityEngine;

public class Ticker : MonoBehaviour
{
	public virtual void ProcessTurnLevel(Level level) {
	}
	
	public virtual void ProcessTurnInventory(Inventory inventory) {
	}
}
