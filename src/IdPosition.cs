/*
 * Pairs an integer id with a world position in one plain object.
 */
using UnityEngine;

public class IdPosition {

	public int id;
	public Vector3 position;

	public IdPosition(int id, Vector3 position)
	{
		this.id = id;
		this.position = position;
	}
}
