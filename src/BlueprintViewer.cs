/*
 * Loads each text asset under the Blueprints resources folder as a RoomBlueprint, adds one list
 * button per blueprint and shows the first on start. ShowBlueprint clears the previous board and
 * Level, builds a fully visible tile grid of the blueprint's size, gives the new Level to the
 * shared Game and lets the blueprint fill it.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class BlueprintViewer : MonoBehaviour {

	public RectTransform buttonHolder;
	public GameObject blueprintButton;

	public GameObject[] floorTiles;
	public Transform boardHolder;

	public Game game;

	private List<RoomBlueprint> blueprints;
	private Level level;

	private void Start()
	{
		blueprints = new List<RoomBlueprint>();

		Object[] loaded = Resources.LoadAll("Blueprints");
		foreach(Object o in loaded)
		{
			blueprints.Add(RoomBlueprint.Load(((TextAsset)o).text));
		}
		if (buttonHolder.childCount > 0)
		{
			for (int i = buttonHolder.childCount - 1; i >= 0; i--)
			{
				Destroy(buttonHolder.GetChild (i).gameObject);
			}
			// Destroy takes effect only at the end of the frame, so detaching empties the holder
			// at once and only the new children remain.
			buttonHolder.DetachChildren ();
		}
		for (int i = 0; i < blueprints.Count; i++)
		{
			Button button = Instantiate(blueprintButton, new Vector3(0, i * -30), Quaternion.identity).GetComponent<Button>();
			// Buttons start at y = i * -30 (the third at -60); with worldPositionStays false that
			// value is kept as the local position under the holder.
			button.gameObject.transform.SetParent(buttonHolder, false); // http://answers.unity3d.com/questions/1054363/how-do-i-get-instantiate-to-use-local-position-pla.html
			// A per-iteration copy, so each listener opens its own blueprint rather than the final
			// value of i.
			int index = i;
			button.onClick.AddListener(() => ShowBlueprint(blueprints[index]));
			Text text = button.GetComponentInChildren<Text>();
			text.text = blueprints[i].name;
		}
		ShowBlueprint(blueprints[0]);
	}

	private void ShowBlueprint(RoomBlueprint blueprint)
	{
		if (boardHolder.childCount > 0)
		{
			for (int i = boardHolder.childCount - 1; i >= 0; i--)
			{
				Destroy(boardHolder.GetChild (i).gameObject);
			}
			boardHolder.DetachChildren ();
		}

		if (level != null)
		{
			DestroyObject(level.masterTransform.gameObject);
			level = null;
		}
		Cell cell = new Cell (0, 0, blueprint.width, blueprint.height);
		// Rows come first: a 4-wide, 3-high blueprint gives a [3,4] array.
		TileMetaInfo[,] metaInfo = new TileMetaInfo[cell.height, cell.width];
		TileCell tileCell = new TileCell(cell, floorTiles, boardHolder, metaInfo);
		Debug.Log ("tileCell is ALWAYS used " + tileCell.cell.bottom);
		for (int i = 0; i < metaInfo.GetLength(0); i++)
		{
			for (int j = 0; j < metaInfo.GetLength(1); j++) {
				metaInfo[i,j].SetVisible(true);
			}
		}
		level = new Level (0, boardHolder, metaInfo, null, null);
		game.level = level;
		blueprint.Fill(game, level, cell, true, 0);
	}

	public void Foo()
	{
		Debug.Log("ss");
	}
}
