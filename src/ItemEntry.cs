/*
 * Inspector data for one item: its roll weight, prefab and icon, plus the item code that
 * ItemCategory assigns at Awake.
 */
using UnityEngine;

public class ItemEntry : MonoBehaviour
{
	public float weight;
	public GameObject prefab;
	public int itemIndex;
	public Sprite icon;
}
