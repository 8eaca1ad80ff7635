/*
 * Keeps a per-tile visibility map for one actor and refills it with shadowcasting from the actor's
 * position each time Calculate runs. Instead of clearing the map, each calculation raises a
 * generation id and ShadowCast stamps visible tiles with it, so a tile counts as visible only
 * while its stored value equals the current id. SetMap must run before Calculate, InFov or
 * FindVisibleSpace so the map matches the level's size. FindVisibleSpace and the debug markers
 * scan the square of radius size around the actor against that map.
 */
using UnityEngine;
using System.Collections.Generic;

/**
 * Symmetric Shadowcasting (AngBand/Oryx version)
 * http://www.roguebasin.com/index.php?title=Symmetric_Shadowcasting
 * 
 */

/**
 * Wraps the Symmetric Shadowcasting function
 */

public class FOV : MonoBehaviour {
	/** current generation **/
	public int id;
	/** array with generation for each tile **/
	public int[,] fovMap;
	/** vision radius **/
	public int size = DEFAULT;
	/** simple debug window **/
	public bool showDebugInfo = false;
	
	/** "translate" information in multiplication of certain space by adjacent row and column **/ 
	private static int[,,] km = {{{1, 0}, {0, 1}}, {{0, 1}, {-1, 0}}, {{-1, 0}, {0, -1}}, {{0, -1}, {1, 0}}};
	
	/** debug info **/
	public GameObject debugSymbol;
	/// <summary>
	/// Markers from the previous debug pass, destroyed before each new pass.
	/// </summary>
	private GameObject[] debugSymbolArray;

	/** sets up map with integer elements */
	public void SetMap(TileMetaInfo[,] map) {
		// Starting at 0 with an all-zero map means nothing counts as visible until the first
		// Calculate raises id to 1.
		this.id = 0;
		int length0 = map.GetLength (0);
		int length1 = map.GetLength (1);
		this.fovMap = new int[map.GetLength (0), map.GetLength (1)];
		for (int i = 0; i < length0; i++) {
			for (int j = 0; j < length1; j++) {
				this.fovMap[i,j] = 0;
			}
		}
		this.debugSymbolArray = new GameObject[0];
	}
	
	public void Calculate(TileMetaInfo[,] map) {
		// A new generation makes every tile stamped earlier stale at once.
		this.id++;

		int x = (int)this.transform.position.x;
		int y = (int)this.transform.position.y;
		
		ShadowCast.ComputeVisibility (x, y, this.size, this.fovMap, this.id, map);
		
		// debugging code
		if (this.showDebugInfo) {
			int nrows = map.GetLength(0);
			int ncols = map.GetLength(1);
			
			for (int i = 0; i < this.debugSymbolArray.Length; i++) {
				Destroy(this.debugSymbolArray[i].gameObject);
			}
			int n = 0;
			// Counts first so the marker array can be sized exactly, then fills it in a second,
			// identical pass.
			for (int i = -size; i <= size; i++) {
				for (int j = -size; j <= size; j++) {
					int ncol = i + x;
					int nrow = j + y;
					if (ncol < 0 || ncol >= ncols || nrow < 0 || nrow >= nrows)
						continue;
					if (this.fovMap[nrow, ncol] == this.id) {
						n++;
					}
				}
			}
			this.debugSymbolArray = new GameObject[n];
			int k = 0;
			for (int i = -size; i <= size; i++) {
				for (int j = -size; j <= size; j++) {
					int ncol = i + x;
					int nrow = j + y;
					if (ncol < 0 || ncol >= ncols || nrow < 0 || nrow >= nrows)
						continue;
					if (this.fovMap[nrow, ncol] == this.id) {
						this.debugSymbolArray[k++] = Instantiate(this.debugSymbol, new Vector3(ncol, nrow, 0), Quaternion.identity);
					}
				}
			}
		}
	}
	
	public bool InFov(Vector3 pos) {
		// The map is indexed row (y) first and column (x) second; positions are truncated to ints.
		return this.fovMap [(int)pos.y, (int)pos.x] == this.id;
	}
	public static int DEFAULT = 7;
	
	/** returns all the coordinates along the shown square border */
	public static int[,] SquareBorder(int x, int y, int size) {
		// Each of the four sides contributes 2*size points, running from -size+1 to size along
		// that side so corners are not repeated. Example, size 1 at (0,0): (0,1),(1,1), then
		// (1,0),(1,-1), then (0,-1),(-1,-1), then (-1,0),(-1,1).
		int n = size * 4 * 2;
		int[,] border = new int[n, 2];
		int k = 0;
		
		for (int i = 0; i < 4; i++) {
			int bixkm0 = FOV.km[i, 0, 0];
			int bixkm1 = FOV.km[i, 0, 1];
			int biykm0 = FOV.km[i, 1, 0];
			int biykm1 = FOV.km[i, 1, 1];
			for (int j = size == 0 ? -size : -size + 1; j <= size; j++) {
				border[k, 0] = x + j * bixkm0 + size * bixkm1;
				border[k, 1] = y + j * biykm0 + size * biykm1;
				k++;
			}
		}
		return border;
	}
	
	public List<Vector3> FindVisibleSpace(Level level, CheckLocation checker) {
		int x = (int)this.transform.position.x;
		int y = (int)this.transform.position.y;
		
		int nrows = this.fovMap.GetLength(0);
		int ncols = this.fovMap.GetLength(1);
			
		List<Vector3> visibleSpaces = new List<Vector3> ();
		for (int i = -size; i <= size; i++) {
			for (int j = -size; j <= size; j++) {
				int ncol = i + x;
				int nrow = j + y;
				
				if (ncol < 0 || ncol >= ncols || nrow < 0 || nrow >= nrows)
					continue;
				
				// Keeps tiles visible in the current generation whose map tile exists, is
				// traversable and passes the caller's check.
				if (this.fovMap[nrow, ncol] == this.id && level.mapLayer[nrow, ncol] != null && level.mapLayer[nrow, ncol].traversable) {
					Vector3 pos = new Vector3(ncol, nrow);
					if (checker(pos)) {
						visibleSpaces.Add (pos);
					}
				}
			}
		}

		// sort list by distance to self
		visibleSpaces.Sort((Vector3 a, Vector3 b) => 
		                   Vector3.Distance(this.transform.position, a)
		                   .CompareTo(Vector3.Distance(this.transform.position, b)));

		return visibleSpaces;
	}
}
