/// <summary>
/// A rectangle of the map made by level generation: a room, a piece of hallway or a corridor
/// junction. left and bottom are the first column and row inside it, right and top the first ones
/// past it, so loops run x in [left, right) and y in [bottom, top).
/// </summary>
public class Cell {
	public int id;
	/// <summary>
	/// Set for a room laid out from a RoomBlueprint; World leaves such rooms to the blueprint.
	/// </summary>
	public bool isBlueprint;

	public int left;
	public int right;
	public int top;
	public int bottom;
	public int width;
	public int height;
	/// <summary>
	/// The middle tile, rounded towards the right and top: a 4x3 cell at (0, 0) has it at (2, 1).
	/// </summary>
	public int centerX;
	public int centerY;

	public Cell(int x, int y, int width, int height) {
		this.left = x;
		this.bottom = y;
		this.width = width;
		this.height = height;
		this.right = x + width;
		this.top = y + height;
		this.centerX = x + width / 2;
		this.centerY = y + height / 2;
	}
}
