using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A cell laid out as floor: one random tile of floorTiles on every spot of the cell that has no
/// tile yet, under boardHolder, written into metaInfo[y, x]. Spots that already hold a tile (a
/// blueprint's wall, a crossing corridor) are left as they are.
/// </summary>
public class TileCell {
	public Cell cell;
	/// <summary>
	/// Where the cell is entered: for a room, the tile inside it in front of each doorway; for a
	/// piece of hallway, its two end tiles. Filled by the level generator.
	/// </summary>
	public List<Vector3> portals;

	public TileCell(Cell cell, GameObject[] floorTiles, Transform boardHolder, TileMetaInfo[,] metaInfo) {
		this.cell = cell;
		this.portals = new List<Vector3>();

		for (int y = cell.bottom; y < cell.top; y++) {
			for (int x = cell.left; x < cell.right; x++) {
				if (metaInfo[y, x] != null) {
					continue;
				}

				GameObject prefab = floorTiles[Random.Range(0, floorTiles.Length)];
				TileMetaInfo tile = Object.Instantiate(prefab, new Vector3(x, y, 0), Quaternion.identity).GetComponent<TileMetaInfo>();
				tile.transform.SetParent(boardHolder);
				tile.cellId = cell.id;
				metaInfo[y, x] = tile;
			}
		}
	}
}
