/*
 * Writes the hp, sp and cooldown numbers into their panels and shows each panel only when its
 * value is nonzero, e.g. SetCosts(0, 5, 3) hides the hp panel.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class CostPanel : MonoBehaviour {
	public GameObject hpCost;
	public GameObject spCost;
	public GameObject cooldown;
	
	public void SetCosts(int hp, int sp, int turns) {
		hpCost.GetComponentInChildren<Text>().text = string.Empty + hp;
		hpCost.SetActive(hp != 0);
		
		spCost.GetComponentInChildren<Text>().text = string.Empty + sp;
		spCost.SetActive(sp != 0);
		
		cooldown.GetComponentInChildren<Text>().text = string.Empty + turns;
		cooldown.SetActive(turns != 0);
	}
}
