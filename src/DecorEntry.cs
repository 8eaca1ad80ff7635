/*
 * Component storing one prefab reference; it defines no behaviour itself.
 */
using UnityEngine;

public class DecorEntry : MonoBehaviour {
	public GameObject prefab;
}
