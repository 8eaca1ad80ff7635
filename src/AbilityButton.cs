/*
 * Holds one ability button's widget references, which AbilityDrawer fills in after instantiating
 * the prefab.
 */
using UnityEngine;
using UnityEngine.UI;

public class AbilityButton : MonoBehaviour {
	public Button button;
	public LongPress longPress;
	public Image frame;
	public Image icon;
	public Text cooldown;
}
