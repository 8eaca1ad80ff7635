using UnityEngine;

/// <summary>
/// Stairs to another floor: direction is +1 for the next floor index and -1 for the previous one,
/// destination the floor index they lead to, and destinationStairs the index in that floor's
/// stairsList of the stairs the traveller arrives on. tileMetaInfo shows and hides the sprite.
/// </summary>
public class Stairs : MonoBehaviour {
	[HideInInspector]
	public int destination;
	[HideInInspector]
	public int destinationStairs;
	[HideInInspector]
	public int direction;
	[HideInInspector]
	public TileMetaInfo tileMetaInfo;
}
