using UnityEngine;
using System;
using System.Collections.Generic;

/**
 * defines which food items a certain monster can eat
 */
public class Diet : MonoBehaviour {
	/** if true, the monster cannot eat at all **/
	public bool cannotEat;
	
	/** list of allowed food items (prefab references) **/
	public GameObject[] allowedFood;
	/** caloric factor applied to the monster's food **/
	public int caloryFactor;
	/** explanation of this monster's diet **/
	public string explanation;

	/** allowed food items (derived from the prefab references) **/
	private List<int> ids;
	
	/** convert the references to database ids **/
	void Start() {
		// Turns the prefab list into item codes once, so CanEat only needs a list lookup.
		this.ids = new List<int>();
		foreach (GameObject item in allowedFood) {
			this.ids.Add(ItemIndex.GetItemCode(item));
		}
	}

	/** returns true if the given item is allowed for the host monster **/
	public bool CanEat(Item food) {
		if (cannotEat)
			return false;
		if(ids.Contains(food.itemIndex)) {
			// The caloric factor is applied by ConsumeAction when the food is eaten, so a check
			// leaves the item's nutrition as it is.
			return true;
		} else {
			return false;
		}
	}
}
