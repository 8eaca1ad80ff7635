// A new player's start: the legend typed out in the Intro scene, then character creation, where
// the first run captures the three starters (operations, eyeballs) before the yokai list is
// used, and the yokai, its name and the game mode are chosen.
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static partial class Scenes
{
	/// <summary>
	/// Built once and shared by the creation scene and the eyeballs.
	/// </summary>
	static GameObject yokaiListItem, abilityListItem, yokaiIcon, eyeball;
	static Sprite fixedEyeball;

	static void CreationPrefabs()
	{
		// Both CharacterCreation and Eyeballs call this. A non-null yokaiListItem means the
		// prefabs already exist, so a second call does nothing.
		if (yokaiListItem != null) return;
		yokaiListItem = EngineHost.Prefab("Yokai");
		yokaiListItem.AddComponent<RectTransform>().sizeDelta = new Vector2(40, 40);
		yokaiListItem.AddComponent<Image>();
		yokaiListItem.AddComponent<Button>();
		yokaiListItem.AddComponent<Animator>();

		abilityListItem = EngineHost.Prefab("Power");
		abilityListItem.AddComponent<RectTransform>();
		abilityListItem.AddComponent<Image>();
		abilityListItem.AddComponent<EventTrigger>();
		abilityListItem.AddComponent<Button>();

		yokaiIcon = EngineHost.Prefab("Captured Yokai");
		yokaiIcon.AddComponent<RectTransform>().sizeDelta = new Vector2(40, 40);
		yokaiIcon.AddComponent<Image>();
		yokaiIcon.AddComponent<Animator>();

		eyeball = EngineHost.Prefab("Eyeball");
		eyeball.AddComponent<RectTransform>().sizeDelta = new Vector2(100, 100);
		eyeball.AddComponent<Image>().sprite = Content.Icon("eyeball");
		eyeball.AddComponent<Animator>();
		fixedEyeball = Content.Icon("staring eyeball");
	}

	/// <summary>The legend: two texts typed out in turn, the first scrolled up before the second.</summary>
	static void Intro()
	{
		Basics();
		Transform canvas = Make.Canvas("Canvas");
		canvas.gameObject.AddComponent<CanvasGroup>();
		var legend = canvas.gameObject.AddComponent<Legend>();
		legend.scrollAmount = 120;
		legend.scrollTime = 1;
		legend.scrollSteps = 10;
		legend.fadeOutTime = 1;

		// A single TypewriterEffect with three key clips is shared by both legend texts.
		var feedback = Make.Object<AudioFeedback>("Typewriter", canvas);
		var typewriter = feedback.gameObject.AddComponent<TypewriterEffect>();
		typewriter.audioFeedback = feedback;
		typewriter.clips = new[] { Content.Clip("key 1"), Content.Clip("key 2"), Content.Clip("key 3") };

		// Removes '\r', trims, and splits on blank lines, so "A\r\n\r\nB" becomes "A" and "B".
		// Only the first two parts are used, and a file with fewer than two throws
		// IndexOutOfRangeException.
		string[] story = ((TextAsset)Resources.Load("Languages/legend")).text.Replace("\r", "").Trim().Split(new[] { "\n\n" }, System.StringSplitOptions.None);
		TextTyper first = LegendText("Legend 1", canvas, story[0], typewriter);
		TextTyper second = LegendText("Legend 2", canvas, story[1], typewriter);
		// The second text starts 120 below, the same distance as scrollAmount.
		second.transform.localPosition = new Vector3(0, -120, 0);
		legend.introText1 = first.gameObject;
		legend.introText2 = second.gameObject;
		// When the first text finishes typing, the legend scrolls it up to make way for the
		// second.
		first.onComplete.AddListener(legend.ScrollIntroTexts);

		legend.skipButton = Make.Button("Skip", canvas, "SKIP", legend.ToTheIntro);
		Text skipLabel = legend.skipButton.GetComponentInChildren<Text>();
		// The button keeps calling ToTheIntro; only its label changes once the second text has
		// finished.
		second.onComplete.AddListener(() => skipLabel.text = "CONTINUE");
	}

	/// <summary>
	/// Makes a text object holding the full string and a TextTyper that uses the shared typewriter.
	/// </summary>
	static TextTyper LegendText(string name, Transform parent, string text, TypewriterEffect typewriter)
	{
		GameObject go = Make.Object(name, parent);
		go.AddComponent<RectTransform>();
		go.AddComponent<Text>().text = text;
		var typer = go.AddComponent<TextTyper>();
		typer.typewriterEffect = typewriter;
		return typer;
	}

	static void CharacterCreation()
	{
		CreationPrefabs();
		Basics();
		Transform canvas = Make.Canvas("Canvas");

		// The yokai grid, outside the yokai box, so that the intro can show it first.
		GameObject yokaiPanel = Make.Object("Yokai Panel", canvas);
		yokaiPanel.AddComponent<RectTransform>();
		yokaiPanel.AddComponent<CanvasGroup>();
		GameObject grid = Make.Object("Yokai Grid", yokaiPanel.transform);
		grid.AddComponent<RectTransform>();
		var list = grid.AddComponent<YokaiList>();
		list.listItem = yokaiListItem;
		list.abilityButton = abilityListItem;
		// Six entries per row, using the field name as it stands.
		list.entriesPerRaw = 6;
		list.margin = 5;
		list.inactiveColour = new Color(0.8f, 0.8f, 0.8f, 1);
		list.activeColour = Color.white;
		list.lockedMaterial = new Material(null) { name = "locked" };
		list.lockedColor = new Color(0.1f, 0.1f, 0.1f, 1);
		list.lockedText = "???";

		// Made before the yokai box, so that the intro's Start unlocks the starters before the box
		// has the list made.
		IntroSequence(canvas, yokaiPanel, list);

		// The yokai box: the chosen yokai's info, powers and lore, and the buttons.
		GameObject box = Make.Object("Yokai Box", canvas);
		box.AddComponent<CanvasGroup>();
		var creation = box.AddComponent<CharacterCreation>();
		// Each button passes a string command to CharacterCreation.HandleButton, which decides
		// what happens.
		Button back = Make.Button("Back", box.transform, "BACK", () => creation.HandleButton("back"));
		creation.backButtonBackKey = back.gameObject.AddComponent<BackKey>();
		creation.backButtonBackKey.inFocus = true;
		list.yokaiName = Make.Label("Yokai Name", box.transform, "");
		list.yokaiSpecies = Make.Label("Yokai Species", box.transform, "");
		list.description = Make.Label("Description", box.transform, "");
		list.abilityList = Make.Object("Powers List", box.transform).AddComponent<RectTransform>();
		list.abilityList.gameObject.AddComponent<EventTrigger>();
		list.powersButton = Make.Button("Powers", box.transform, "POWERS", () => creation.HandleButton("powers"));
		list.selectButton = Make.Button("Next", box.transform, "NEXT", () => creation.HandleButton("next"));

		creation.nameDialogue = Make.Object("Name Dialogue", box.transform);
		creation.nameField = Make.Object<InputField>("Name Field", creation.nameDialogue.transform);
		GameObject nameDialogue = creation.nameDialogue;
		// OK hands the entered name to the creation and then hides the dialogue. Rename does the
		// opposite, and the dialogue starts hidden.
		Make.Button("OK", nameDialogue.transform, "OK", () => {
			creation.HandleButton("ok");
			nameDialogue.SetActive(false);
		});
		nameDialogue.SetActive(false);
		list.renameButton = Make.Button("Rename", box.transform, "RENAME", () => {
			creation.HandleButton("rename");
			nameDialogue.SetActive(true);
		});
		LorePanel(box.transform);
		GameModes(box.transform);
		PowersPanel(box.transform);
	}

	/// <summary>The lore of the chosen yokai: its art, or the transcript of its legends.</summary>
	static void LorePanel(Transform box)
	{
		var lore = Make.Object<Lore>("Yokai Lore", box);
		GameObject panel = Make.Panel("Lore Panel", lore.transform, true);
		InvisibleHat hat = panel.GetComponent<InvisibleHat>();
		lore.loreButton = Make.Button("Lore", box, "LORE", () => {
			lore.Show();
			hat.Toggle();
		});
		lore.art = Make.Object<Image>("Art", panel.transform);
		// The art and transcript buttons both call the same toggle, which switches between the two
		// views.
		lore.artButton = Make.Button("Show Art", panel.transform, "ART", lore.ToggleTranscriptArt).gameObject;
		lore.transcriptButton = Make.Button("Show Transcript", panel.transform, "TRANSCRIPT", lore.ToggleTranscriptArt).gameObject;
		lore.transcriptScrollView = Make.Object("Transcript View", panel.transform);
		lore.transcriptContent = Make.Object("Transcript Content", lore.transcriptScrollView.transform).AddComponent<RectTransform>();
		lore.transcript = Make.Label("Transcript", lore.transcriptContent, "");
		Make.Button("Close Lore", panel.transform, "CLOSE", hat.Toggle);
	}

	/// <summary>
	/// The mode numbers are 0 for hunt, 1 for endless and 2 for tutorial. The panel's hat starts
	/// on, and Back calls PutOn(true).
	/// </summary>
	static void GameModes(Transform box)
	{
		GameObject panel = Make.Object("Game Modes", box);
		panel.AddComponent<CanvasGroup>();
		InvisibleTopHat hat = panel.AddComponent<InvisibleTopHat>();
		hat.isOn = true;
		var modes = panel.AddComponent<GameModePanel>();
		modes.huntButton = Make.Button("Hunt", panel.transform, "HUNT", () => modes.SelectGameMode(0));
		Make.Button("Endless", panel.transform, "ENDLESS", () => modes.SelectGameMode(1));
		Make.Button("Tutorial", panel.transform, "TUTORIAL", () => modes.SelectGameMode(2));
		Make.Button("Close Modes", panel.transform, "BACK", () => hat.PutOn(true));
	}

	/// <summary>
	/// The first run's capture: three operations one after the other, then the eyeballs, whose end
	/// flashes and changes the interface; the captured yokai fly to their places in the list.
	/// </summary>
	static void IntroSequence(Transform canvas, GameObject yokaiPanel, YokaiList list)
	{
		// The steps are chained by onComplete: init, then scan after 0.5, then capture after 0.5,
		// then the eyeballs after 1, then the interface change after 0.5. Nothing here starts the
		// init operation.
		var intro = Make.Object<Intro>("Intro", canvas);
		intro.yokaiPanel = (RectTransform)yokaiPanel.transform;
		intro.yokaiList = list;
		intro.yokaiIcon = yokaiIcon;
		intro.placingCurve = AnimationCurve.Linear(0, 0, 1, 1);
		intro.iconPanel = Make.Object("Captured Yokai Panel", intro.transform);
		intro.iconPanel.AddComponent<RectTransform>().sizeDelta = new Vector2(400, 60);

		intro.operationPanel = Make.Object("Operations", intro.transform).AddComponent<RectTransform>();
		intro.initOperation = Operation("Init", intro.operationPanel, "Waking the yokai detector");
		intro.scanOperation = Operation("Scan", intro.operationPanel, "Scanning the dungeon");
		intro.captureOperation = Operation("Capture", intro.operationPanel, "Capturing yokai");
		IntroOperation scan = intro.scanOperation, capture = intro.captureOperation;
		intro.initOperation.onComplete.AddListener(() => scan.Commence(0.5f));
		scan.onComplete.AddListener(() => capture.Commence(0.5f));
		capture.onComplete.AddListener(() => intro.ShowEyeballs(1f));

		intro.eyeballThing = Eyeballs(intro.transform);
		intro.eyeballThing.onComplete.AddListener(() => intro.ChangeInterface(0.5f));

		// The flash is added to the canvas after the intro, so as a later sibling it draws over
		// it. It starts fully transparent.
		GameObject flash = Make.Object("Flash", canvas);
		flash.AddComponent<Image>().color = new Color(1, 1, 1, 0);
		var screenFlash = flash.AddComponent<ScreenFlash>();
		screenFlash.curve = AnimationCurve.Linear(0, 1, 1, 0);
		screenFlash.time = 0.5f;
		screenFlash.steps = 10;
	}

	/// <summary>The eyeballs that capture yokai, here and at the end of a hunt: they open, stare, gather and flash.</summary>
	static EyeballThing Eyeballs(Transform parent)
	{
		CreationPrefabs();
		GameObject eyes = Make.Object("Eyeballs", parent);
		eyes.AddComponent<RectTransform>().sizeDelta = new Vector2(500, 300);
		eyes.AddComponent<Image>().color = new Color(1, 1, 1, 0);
		var thing = eyes.AddComponent<EyeballThing>();
		thing.eyeball = eyeball;
		thing.fixedEyeball = fixedEyeball;
		thing.firstEyeTime = 0.5f;
		thing.eyeOpeningInterval = 1;
		thing.lookingTime = 1;
		thing.eyeballPull = AnimationCurve.Linear(0, 0, 1, 1);
		thing.eyeballPullSteps = 10;
		thing.flash = AnimationCurve.Linear(0, 1, 2, 0);
		return thing;
	}

	/// <summary>
	/// Each operation shows a fixed label and a progress text that ends as "DONE". It runs for 1 in
	/// 4 steps and then clears in 3 steps over 0.3.
	/// </summary>
	static IntroOperation Operation(string name, Transform panel, string label)
	{
		GameObject go = Make.Object(name, panel);
		go.AddComponent<CanvasGroup>();
		Make.Label("Label", go.transform, label);
		var operation = go.AddComponent<IntroOperation>();
		operation.progressText = Make.Label("Progress", go.transform, "");
		operation.doneText = "DONE";
		operation.duration = 1;
		operation.steps = 4;
		operation.clearTime = 0.3f;
		operation.clearSteps = 3;
		return operation;
	}
}
