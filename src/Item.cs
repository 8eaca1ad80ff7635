/*
 * Thing that carries a name and an item code; Pile snapshots rebuild the item from that code.
 */
using UnityEngine;

public class Item : Thing
{
	public int itemIndex;
	public string itemName;
}
