// The scenes, built in code as the engine's scene files would hold them: each object named as the
// scripts look it up, with the components and values the scripts read.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
	public const string SEND_MAIL_APP_ID = "contact";

	/// <summary>True until the first scene of the program is built.</summary>
	static bool firstScene;

	public static void Register()
	{
		firstScene = true;
		Content.Build();
		EngineHost.RegisterScene("TitleMenu", TitleMenu);
		EngineHost.RegisterScene("Intro", Intro);
		EngineHost.RegisterScene("CharacterCreation", CharacterCreation);
		EngineHost.RegisterScene("Loading", Loading);
		EngineHost.RegisterScene("InGameScene", InGameScene);
		EngineHost.RegisterScene("Mortuary", Mortuary);
		if (blueprintButton == null) DevScenePrefabs();
		RegisterDevScenes();
		EngineHost.marks = PlayerMark;
	}

	/// <summary>The player's creature is drawn as '@', on the map and the minimap.</summary>
	static IEnumerable<KeyValuePair<Vector3, char>> PlayerMark()
	{
		var game = Object.FindObjectOfType(typeof(Game)) as Game;
		if (game != null && game.playerMonster != null && !game.playerMonster.status.isDead)
		{
			yield return new KeyValuePair<Vector3, char>(game.playerMonster.transform.position, '@');
		}
	}

	/// <summary>
	/// The objects that live across scenes. Each is a singleton that removes later copies, so a
	/// scene may make them again; they are made once here.
	/// </summary>
	static void Persistent()
	{
		if (Object.FindObjectOfType(typeof(GameManager)) != null) return;

		var gameManager = Make.Object<GameManager>("GameManager", null);
		gameManager.capturedYokai = -1;

		Make.Object<LocalizationManager>("LocalizationManager", null);

		var sound = Make.Object<SoundManager>("SoundManager", null);
		sound.bgmSource = Make.Object<AudioSource>("Music", sound.transform);
		sound.sfxSource = Make.Object<AudioSource>("Sounds", sound.transform);

		Content.MakeYokaiIndex();
	}

	/// <summary>A scene's own basics: camera, events, and the loader of the device watcher.</summary>
	static Camera Basics()
	{
		firstScene = false;
		Camera camera = Make.SceneBasics();
		Persistent();
		var loader = Make.Object<Loader>("Loader", null);
		loader.deviceManager = Content.deviceManager;
		return camera;
	}

	static void TitleMenu()
	{
		Basics();
		Content.MakeItemIndex();

		Transform canvas = Make.Canvas("Canvas");
		var title = canvas.gameObject.AddComponent<TitleMenu>();
		title.version = Make.Label("Version", canvas, "");
		Make.Button("New Game", canvas, "NEW GAME", () => title.HandleButton("new game"));
		Make.Button("Morgue", canvas, "MORGUE", () => title.HandleButton("morgue"));
		Make.Button("Exit", canvas, "EXIT", () => title.HandleButton("exit"));

		Options options = OptionsPanel(canvas, true);
		InvisibleHat optionsHat = options.GetComponent<InvisibleHat>();
		Make.Button("Options", canvas, "OPTIONS", () => {
			options.Init();
			optionsHat.Toggle();
		});

		InvisibleHat helpHat = HelpPanel(canvas);
		Make.Button("Help", canvas, "HELP", helpHat.Toggle);
	}

	/// <summary>
	/// The options panel: music and sound sliders (0..10), the pad side, data reset and the
	/// contact mailer. OK keeps the changes and closes it.
	/// </summary>
	static Options OptionsPanel(Transform parent, bool withReset)
	{
		GameObject panel = Make.Panel("Options Panel", parent, true);
		var options = panel.AddComponent<Options>();
		options.appId = SEND_MAIL_APP_ID;
		options.bgmSlider = Make.Slider("Music Volume", panel.transform, 0, 10, options.BgmSliderChanged);
		options.sfxSlider = Make.Slider("Sound Volume", panel.transform, 0, 10, options.SfxSliderChanged);

		var group = Make.Object<ToggleButtonGroup>("Pad Side", panel.transform);
		options.dpadLeft = ToggleChoice("Pad Left", group, "PAD LEFT", () => options.DpadChanged(Persistence.DPAD_LEFT));
		options.dpadRight = ToggleChoice("Pad Right", group, "PAD RIGHT", () => options.DpadChanged(Persistence.DPAD_RIGHT));

		options.resetButton = Make.Button("Reset Data", panel.transform, "RESET DATA", options.ResetData);
		options.sendMailGroup = Make.Object("Contact", panel.transform);
		Make.Button("Send Mail", options.sendMailGroup.transform, "CONTACT US", options.SendMail);
		InvisibleHat hat = panel.GetComponent<InvisibleHat>();
		Make.Button("Options OK", panel.transform, "OK", () => {
			options.SaveChanges();
			hat.Toggle();
		});
		return options;
	}

	/// <summary>One of a group of buttons of which one is on.</summary>
	static ToggleButton ToggleChoice(string name, ToggleButtonGroup group, string label, UnityEngine.Events.UnityAction onToggled)
	{
		Button button = Make.Button(name, group.transform, label, null);
		var toggle = button.gameObject.AddComponent<ToggleButton>();
		toggle.button = button;
		toggle.toggleGroup = group;
		toggle.onToggled.AddListener(onToggled);
		button.gameObject.AddComponent<AudioFeedback>().staticSfx = Content.clickSfx;
		return toggle;
	}

	/// <summary>The help screen: a table of contents whose entries open a topic; Back goes back.</summary>
	static InvisibleHat HelpPanel(Transform parent)
	{
		GameObject panel = Make.Panel("Help Panel", parent, true);
		var help = panel.AddComponent<Help>();
		help.tableOfContents = Make.Object("Contents", panel.transform);
		help.content = Make.Object("Help Content", panel.transform).AddComponent<RectTransform>();
		help.scrollbar = Make.Object("Scrollbar", panel.transform);
		help.scrollbar.SetActive(false);
		help.backButton = Make.Button("Help Back", panel.transform, "BACK", null);

		string[,] topics = {
			{ "Moving", "Walk with the pad or the arrow keys; walking into a door opens it. Wait a turn with the wait key; hold it to rest." },
			{ "Fighting", "Walk into a monster to attack it. Abilities cost spirit energy (SP) and need time to cool down." },
			{ "Floors", "Stairs lead to the next floor and back; the floors you leave stay as they were." },
		};
		for (int i = 0; i < topics.GetLength(0); i++)
		{
			GameObject topic = Make.Object(topics[i, 0] + " Topic", help.content);
			Make.Label("Text", topic.transform, topics[i, 1]);
			topic.SetActive(false);
			Make.Button(topics[i, 0], help.tableOfContents.transform, topics[i, 0].ToUpper(), () => help.ShowTopic(topic));
		}
		return panel.GetComponent<InvisibleHat>();
	}

	static void Loading()
	{
		Make.SceneBasics();
		Transform canvas = Make.Canvas("Canvas");
		var loading = canvas.gameObject.AddComponent<LoadingScreen>();
		loading.loadingBar = Make.Slider("Loading Bar", canvas, 0, 1, null);
		loading.loadingBar.wholeNumbers = false;
		loading.hint = Make.Label("Hint", canvas, "");
		loading.finishedLoadingColor = new Color(1, 1, 0.5f, 1);
		loading.loadingHints = new[] {
			"Hungry? Corpses are food too, for some.",
			"Amulets work as long as you carry them.",
			"A floor you leave stays as you left it.",
		};
		Make.Label("Now Loading", canvas, "NOW LOADING...");
	}
}
