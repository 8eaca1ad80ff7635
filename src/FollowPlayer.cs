/*
 * Every late update copies the player's x and y onto this transform and keeps its own z.
 */
using UnityEngine;

public class FollowPlayer : MonoBehaviour {

	public Transform player;

	void LateUpdate () {
		if (player != null) {
			transform.position = new Vector3(player.position.x, player.position.y, transform.position.z);
		}
	}
}
