// The developer scenes: watching the level generator, and viewing the room blueprints.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
	static void RegisterDevScenes()
	{
		EngineHost.RegisterScene("LevelGeneration", LevelGeneration);
		EngineHost.RegisterScene("BlueprintViewer", BlueprintViewer);
	}

	/// <summary>The registries the generator and the blueprints place things through.</summary>
	static void Registries()
	{
		Content.MakeItemIndex();
		Content.MakeDecorIndex();
		Content.MakeEffectIndex();
		Content.MakeStatusEffectIndex();
	}

	/// <summary>A whole floor in view: step through the generation, or generate a new floor.</summary>
	static void LevelGeneration()
	{
		firstScene = false;
		Camera camera = Make.SceneBasics();
		camera.orthographicSize = 22;
		camera.transform.position = new Vector3(24, 22, -10);
		camera.cullingMask = ~(1 << MINIMAP_LAYER);
		Content.MakeWorld();
		Transform canvas = Make.Canvas("Canvas");
		var scene = canvas.gameObject.AddComponent<LevelGenerationScene>();
		Make.Button("Step", canvas, "STEP", scene.AdvanceLevelGeneration);
		Make.Button("Generate", canvas, "GENERATE", () => {
			// The floor made before is cleared away, so the new one is seen alone.
			GameObject old;
			while ((old = GameObject.FindGameObjectWithTag("Level")) != null) {
				old.tag = "Untagged";
				Object.Destroy(old);
			}
			scene.Generate(1);
			// The developer sees the whole floor, as if every tile were in sight.
			foreach (TileMetaInfo tile in GameObject.FindGameObjectWithTag("Level").GetComponentsInChildren<TileMetaInfo>()) tile.SetVisible(true);
		});
	}

	/// <summary>One button per blueprint; a tap lays that room out.</summary>
	static void BlueprintViewer()
	{
		Camera camera = Basics();
		camera.transform.position = new Vector3(6, 5, -10);
		camera.cullingMask = ~(1 << MINIMAP_LAYER);
		Registries();
		Content.MakeWorld();
		var game = Make.Object<Game>("Game", null);
		// The viewer only lends the game to the blueprints; no game is played.
		game.enabled = false;

		Transform canvas = Make.Canvas("Canvas");
		var viewer = canvas.gameObject.AddComponent<BlueprintViewer>();
		viewer.game = game;
		viewer.buttonHolder = Make.Object("Blueprints", canvas).AddComponent<RectTransform>();
		viewer.blueprintButton = blueprintButton;
		viewer.floorTiles = new[] { Content.FloorTile };
		viewer.boardHolder = Make.Object("Board", null).transform;
	}

	static GameObject blueprintButton;

	static void DevScenePrefabs()
	{
		blueprintButton = EngineHost.Prefab("Blueprint");
		blueprintButton.AddComponent<Image>();
		blueprintButton.AddComponent<Button>();
		Make.Part("Text", blueprintButton).AddComponent<Text>();
	}
}
