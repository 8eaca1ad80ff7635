/// <summary>
/// The field-of-view algorithm FOV uses: symmetric shadowcasting, so that whoever is seen sees
/// back.
/// </summary>
public static class ShadowCast {
	public static void ComputeVisibility(int posX, int posY, int size, int[,] fovMap, int fovId, TileMetaInfo[,] map) {
		SymmetricalShadowCast.ComputeVisibility(posX, posY, size, fovMap, fovId, map);
	}
}
