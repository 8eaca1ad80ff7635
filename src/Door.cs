using UnityEngine;

/// <summary>
/// A door on a doorway. While closed, the map tile under it blocks movement, sight and shots
/// (Level.AddDoor); ToggleDoorState swaps the sprite and the tile flags. tileMetaInfo is the door's
/// own tile info, which shows and hides its sprite with the player's sight.
/// </summary>
public class Door : MonoBehaviour {
	public bool isOpened;
	public Sprite openedState;
	public Sprite closedState;
	[HideInInspector]
	public TileMetaInfo tileMetaInfo;
}
