/*
 * Holds the icon and count label of one stats grid tile.
 */
using UnityEngine;
using UnityEngine.UI;

public class GridItem : MonoBehaviour
{
	public Image icon;
	public Text number;
}
