// The in-game scene: the game, the world, the camera following the player, and the UI (pads,
// drawers, ability buttons, log, minimap, HUD, menu, panels), one set of drawers per pad side.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static partial class Scenes
{
	/// <summary>Layers: the minimap camera draws only the minimap's marks; carried items are hidden.</summary>
	public const int MINIMAP_LAYER = 8;
	/// <summary>
	/// The main camera's mask in InGameScene leaves out this layer as well as MINIMAP_LAYER, and no
	/// camera here has it in its mask: its bit is 1 &lt;&lt; 10 = 1024.
	/// </summary>
	public const int INVENTORY_LAYER = 10;
	/// <summary>The yokai a game started straight in this scene is played with (a starter).</summary>
	public const int STARTER = 8;

	/// <summary>
	/// The same code goes to a side's InfoPanel and to the StaticDrawer inside it, so the panel and
	/// its usable-items drawer listen for the same event; the left panel gets USABLES_LEFT and the
	/// right one USABLES_RIGHT.
	/// </summary>
	public const string USABLES_LEFT = "usables left";
	public const string USABLES_RIGHT = "usables right";

	/// <summary>
	/// Templates made by GameScenePrefabs and shared by every drawer, targeting drawer and the
	/// tutorial that this scene builds.
	/// </summary>
	static GameObject stackableButton, abilityButton, trajectoryMark, secondaryMark, touchIcon;

	static void GameScenePrefabs()
	{
		// The first template doubles as the made-once flag, so entering the scene again reuses all
		// five templates.
		if (stackableButton != null) return;
		stackableButton = EngineHost.Prefab("Item");
		stackableButton.AddComponent<RectTransform>();
		var frame = stackableButton.AddComponent<Image>();
		var button = stackableButton.AddComponent<Button>();
		// The button tints its own frame image, not the Icon child below it.
		button.image = frame;
		var stack = stackableButton.AddComponent<StackableButton>();
		stack.button = button;
		GameObject icon = Make.Part("Icon", stackableButton);
		stack.icon = icon.AddComponent<Image>();
		// Long press, flick and transfer components sit on the button object itself, so every copy
		// of the template carries its own set.
		stack.longPress = stackableButton.AddComponent<LongPress>();
		stack.flickSubscriber = stackableButton.AddComponent<FlickSubscriber>();
		stack.transfer = stackableButton.AddComponent<Transfer>();
		stackableButton.AddComponent<Flick>();

		abilityButton = EngineHost.Prefab("Ability");
		abilityButton.AddComponent<RectTransform>();
		var ability = abilityButton.AddComponent<AbilityButton>();
		ability.frame = abilityButton.AddComponent<Image>();
		ability.button = abilityButton.AddComponent<Button>();
		// As with the item button, the frame and not the icon is the button's image.
		ability.button.image = ability.frame;
		ability.longPress = abilityButton.AddComponent<LongPress>();
		ability.icon = Make.Part("Icon", abilityButton).AddComponent<Image>();
		// The cooldown text is a child of the template like the icon, so each copied ability
		// button has its own.
		ability.cooldown = Make.Part("Cooldown", abilityButton).AddComponent<Text>();

		// The two aim marks differ only in name and character; TargetingDrawer hands both to each
		// Targeting.
		trajectoryMark = Content.Sprited("Aim", '*', 30);
		secondaryMark = Content.Sprited("Aim Beyond", '~', 30);

		touchIcon = EngineHost.Prefab("Touch Icon");
		touchIcon.AddComponent<RectTransform>();
		touchIcon.AddComponent<Image>();
		// The tutorial's touch icon swaps between these two sprites.
		var finger = touchIcon.AddComponent<TouchIcon>();
		finger.pressedSprite = Content.Icon("finger pressed");
		finger.releasedSprite = Content.Icon("finger lifted");
	}

	/// <summary>
	/// The player's game is the one the character creation scene leaves in the GameManager; a
	/// program started in this scene plays a new endless game with a starter yokai.
	/// </summary>
	static void StartingGame()
	{
		// GameObject.Find returns null when no object is named "GameManager", and the GetComponent
		// call then throws, so such an object must exist.
		var manager = GameObject.Find("GameManager").GetComponent<GameManager>();
		// STARTER serves at once as the player index, the yokai given to the endless GameMode and
		// the index into Content.yokai for the player's name.
		manager.playerIndex = STARTER;
		manager.gameMode = new GameMode(GameMode.ENDLESS, STARTER);
		manager.playerName = Content.yokai[STARTER].name;
		// As the character creation leaves it, the yokai played is unlocked.
		GameObject.Find("YokaiIndex").GetComponentsInChildren<YokaiEntry>()[STARTER].state = YokaiEntry.State.Unlocked;
	}

	static void InGameScene()
	{
		GameScenePrefabs();
		// The flag is read before Basics() is called, so whether StartingGame runs depends on its
		// value on entry to this method.
		bool firstScene = Scenes.firstScene;
		Camera camera = Basics();
		// Only the first scene of a program fills the GameManager itself; otherwise the scene
		// keeps what the character creation left there.
		if (firstScene) StartingGame();
		// Example: ~((1 << 8) | (1 << 10)) is ~(256 | 1024) = ~1280, so the main camera draws
		// every layer except the minimap's marks and carried items.
		camera.cullingMask = ~((1 << MINIMAP_LAYER) | (1 << INVENTORY_LAYER));
		camera.gameObject.AddComponent<FollowPlayer>();
		camera.gameObject.AddComponent<Zoom>();
		// The four indexes are the ones Registries() makes for the blueprint viewer, and, as
		// there, they are made before the world.
		Content.MakeItemIndex();
		Content.MakeDecorIndex();
		Content.MakeEffectIndex();
		Content.MakeStatusEffectIndex();
		Content.MakeWorld();
		var minimapCamera = Make.Object<Camera>("Minimap Camera", null);
		// The minimap camera's mask is exactly 1 << 8 = 256, the minimap layer alone.
		minimapCamera.cullingMask = 1 << MINIMAP_LAYER;

		var game = Make.Object<Game>("Game", null);
		game.playerDeathSfx = Content.Clip("player death");
		game.dungeonBgm = Content.Clip("dungeon music");
		game.lastLevelBgm = Content.Clip("last floor music");

		Transform canvas = Make.Canvas("UI");
		canvas.gameObject.AddComponent<CanvasGroup>();
		var ui = canvas.gameObject.AddComponent<UI>();
		ui.fadeInTime = 0.2f;
		ui.fadeInSteps = 4;

		// The HUD holds the stat readouts, name, effects and points labels, and later the minimap.
		Transform hud = Make.Object("HUD", canvas).AddComponent<RectTransform>();
		var hp = Make.Object<StatReadout>("HP", hud);
		hp.eventCode = "hp";
		Make.Label("HP Label", hp.transform, "HP");
		hp.text = Make.Label("HP Text", hp.transform, "");
		var sp = Make.Object<StatReadout>("SP", hud);
		// The SP readout listens on the "mp" event code, although its label reads SP.
		sp.eventCode = "mp";
		Make.Label("SP Label", sp.transform, "SP");
		sp.text = Make.Label("SP Text", sp.transform, "");
		var playerName = Make.Object<PlayerNameLabel>("Player Name", hud);
		playerName.text = Make.Label("Name", playerName.transform, "");
		var effects = Make.Object<ActiveEffectsList>("Effects", hud);
		effects.text = Make.Label("Effects Text", effects.transform, "");
		var points = Make.Object<UnspentPointsIndicator>("Unspent Points", hud);
		points.indicator = Make.Label("Points", points.transform, "New ability points!").gameObject;
		// The points indicator starts hidden.
		points.indicator.SetActive(false);

		// The same log is handed to the tutorial at the end of the method.
		game.messageLog = MessageLog(canvas);
		// The minimap hangs under the HUD and is given the camera that draws layer 8 only.
		Minimap minimap = Minimap(hud, minimapCamera);

		// These locals are all filled through the out parameters of the two ActionsPanel calls.
		DirectionalPad padLeft, padRight;
		AbilityDrawer abilitiesLeft, abilitiesRight;
		InfoPanel infoLeft, infoRight;
		CollapsibleDrawer inventoryLeft, groundLeft, inventoryRight, groundRight;
		// The pad on the right goes with the drawers on the left (Persistence.DPAD 1), and the
		// other way round.
		ui.actionsPanelLeft = ActionsPanel(canvas, "Left", "Right", USABLES_LEFT, out padRight, out abilitiesLeft, out infoLeft, out inventoryLeft, out groundLeft);
		// padLeft comes out of the right-hand panel's call and padRight out of the left-hand
		// one's.
		ui.actionsPanelRight = ActionsPanel(canvas, "Right", "Left", USABLES_RIGHT, out padLeft, out abilitiesRight, out infoRight, out inventoryRight, out groundRight);
		ui.inventoryDrawerLeft = inventoryLeft;
		ui.interactionDrawerLeft = groundLeft;
		ui.inventoryDrawerRight = inventoryRight;
		ui.interactionDrawerRight = groundRight;
		// The UI keeps each info panel through the InvisibleTopHat that ActionsPanel put on it.
		ui.infoPanelLeft = infoLeft.GetComponent<InvisibleTopHat>();
		ui.infoPanelRight = infoRight.GetComponent<InvisibleTopHat>();
		// Each targeting drawer gets the pad from the opposite side's call, the one that goes with
		// its drawers.
		ui.targetingDrawerLeft = TargetingDrawer(canvas, "Left", padRight);
		ui.targetingDrawerRight = TargetingDrawer(canvas, "Right", padLeft);
		// Each side's cancelling drawers read the capacity labels of that same side's inventory
		// and ground drawers.
		ui.stationaryDrawerLeft = CancellingDrawer(canvas, "Stationary Left", "stationary mode", inventoryLeft, groundLeft);
		ui.stationaryDrawerRight = CancellingDrawer(canvas, "Stationary Right", "stationary mode", inventoryRight, groundRight);
		ui.movingAroundDrawerLeft = CancellingDrawer(canvas, "Moving Around Left", "moving around mode", inventoryLeft, groundLeft);
		ui.movingAroundDrawerRight = CancellingDrawer(canvas, "Moving Around Right", "moving around mode", inventoryRight, groundRight);
		// Both pads drive both targeting drawers, so the aim moves whichever pad is shown and
		// whichever targeting drawer is in use.
		PadArrows(padLeft, ui.targetingDrawerLeft, ui.targetingDrawerRight);
		PadArrows(padRight, ui.targetingDrawerLeft, ui.targetingDrawerRight);

		// Menu returns its open button, which Tutorial needs, so the tutorial is built last, after
		// every panel and pad it points at.
		ExplanationPanel(canvas);
		Button menuButton = Menu(canvas, ui);
		PowersPanel(canvas);
		game.gameOverMessage = GameOverPanel(canvas);
		SummoningScreen();
		DebugConsole(canvas, game, abilitiesLeft, abilitiesRight, padLeft, padRight);
		game.tutorial = Tutorial(canvas, ui, menuButton, game.messageLog, padLeft, padRight, inventoryLeft, groundLeft, infoLeft, inventoryRight, groundRight, infoRight);
	}

	/// <summary>
	/// A log of three folded lines that a double tap opens out or folds back.
	/// </summary>
	static MessageLog MessageLog(Transform canvas)
	{
		GameObject go = Make.Object("Message Log", canvas);
		go.AddComponent<Image>();
		go.AddComponent<ScrollRect>();
		var log = go.AddComponent<MessageLog>();
		log.text = Make.Label("Log", go.transform, "");
		log.linesInFoldedMode = 3;
		log.unfoldCurve = AnimationCurve.Linear(0, 0, 1, 1);
		log.foldCurve = AnimationCurve.Linear(0, 0, 1, 1);
		log.time = 0.2f;
		log.unfoldedColor = new Color(0, 0, 0, 0.8f);
		// The scrollbar is a bare object; only the MessageLog holds it.
		log.scrollbar = Make.Object("Log Scrollbar", go.transform);
		var doubleClick = go.AddComponent<DoubleClick>();
		// Two taps within 0.5 s count as a double tap and call log.Toggle.
		doubleClick.clickInterval = 0.5f;
		doubleClick.onDoubleClick.AddListener(log.Toggle);
		return log;
	}

	/// <summary>The minimap: a small picture on the side away from the pad, a big one on a tap.</summary>
	static Minimap Minimap(Transform hud, Camera minimapCamera)
	{
		// The minimap hangs under the HUD; its three pictures are made as its children.
		var minimap = Make.Object<Minimap>("Minimap", hud);
		minimap.minimapCamera = minimapCamera;
		minimap.smallMinimapLeft = MinimapPicture("Minimap Left", minimap);
		minimap.smallMinimapRight = MinimapPicture("Minimap Right", minimap);
		minimap.bigMinimap = MinimapPicture("Big Minimap", minimap);
		minimap.minimapEnlarge = AnimationCurve.Linear(0, 0, 1, 1);
		minimap.minimapShrink = AnimationCurve.Linear(0, 0, 1, 1);
		// Growing and shrinking the map take 0.2 s, in 4 steps.
		minimap.minimapTransitionSteps = 4;
		minimap.minimapTransitionTime = 0.2f;
		minimap.sfx = Content.Clip("minimap");
		// The floor label sits inside the minimap object.
		minimap.levelInfoLabel = Make.Label("Floor", minimap.transform, "");
		return minimap;
	}

	/// <summary>
	/// Every picture, small or big, is also a button, so a tap on any of the three calls
	/// ToggleMapAnimated.
	/// </summary>
	static RawImage MinimapPicture(string name, Minimap minimap)
	{
		GameObject go = Make.Object(name, minimap.transform);
		var picture = go.AddComponent<RawImage>();
		go.AddComponent<Button>().onClick.AddListener(minimap.ToggleMapAnimated);
		return picture;
	}

	/// <summary>One side's layout: the pad on the other side, and the ability, inventory and ground drawers and the info panel on this one.</summary>
	static GameObject ActionsPanel(Transform canvas, string side, string padSide, string usablesEvent, out DirectionalPad pad, out AbilityDrawer abilities, out InfoPanel info, out CollapsibleDrawer inventory, out CollapsibleDrawer ground)
	{
		// Example: side "Left" with padSide "Right" makes "Actions Left" holding "Directional Pad
		// Right", which goes back through pad and is stored as padRight.
		GameObject panel = Make.Object("Actions " + side, canvas);
		panel.AddComponent<RectTransform>();

		pad = Make.Object<DirectionalPad>("Directional Pad " + padSide, panel.transform);

		abilities = Make.Object<AbilityDrawer>("Abilities " + side, panel.transform);
		abilities.abilityButton = abilityButton;
		// Five sprites in a fixed order: levels 1 to 4, then "fixed".
		abilities.abilityButtonSprites = new[] { Content.Icon("level 1"), Content.Icon("level 2"), Content.Icon("level 3"), Content.Icon("level 4"), Content.Icon("fixed") };
		// Disabled ability icons are drawn at half grey.
		abilities.disabledIconColor = new Color(0.5f, 0.5f, 0.5f, 1);

		// Drawer picks the transfer manager and icon by the name's "Inventory" prefix, so the
		// "Inventory " and "Ground " names decide each drawer's kind.
		inventory = Drawer(panel.transform, "Inventory " + side, PlayerBrain.INVENTORY_CONTENTS, "inventory " + side);
		ground = Drawer(panel.transform, "Ground " + side, PlayerBrain.INTERACTIONS_CONTENTS, "ground " + side);
		// Each drawer's transfer manager is pointed at the other drawer's, which Drawer added as
		// InventoryTransferManager or InteractionTransferManager; GetComponent<TransferManager>
		// finds either.
		inventory.otherTransferManager = ground.GetComponent<TransferManager>();
		ground.otherTransferManager = inventory.GetComponent<TransferManager>();
		// Flicks move the top item across: towards the ground from the inventory and back.
		CollapsibleDrawer inventoryDrawer = inventory, groundDrawer = ground;
		// One sideways direction per drawer, mirrored between sides: on "Right" the ground drawer
		// answers right flicks and the inventory left ones; any other side string takes the else
		// branch.
		if (side == "Right")
		{
			ground.GetComponent<FlickSubscriber>().onFlickRight.AddListener(groundDrawer.FlickRight);
			inventory.GetComponent<FlickSubscriber>().onFlickLeft.AddListener(inventoryDrawer.FlickLeft);
		}
		else
		{
			ground.GetComponent<FlickSubscriber>().onFlickLeft.AddListener(groundDrawer.FlickLeft);
			inventory.GetComponent<FlickSubscriber>().onFlickRight.AddListener(inventoryDrawer.FlickRight);
		}

		GameObject infoObject = Make.Object("Info " + side, panel.transform);
		infoObject.AddComponent<CanvasGroup>();
		// As with the powers panel, a hat with isOn set starts the info panel hidden.
		infoObject.AddComponent<InvisibleTopHat>().isOn = true;
		info = infoObject.AddComponent<InfoPanel>();
		info.title = Make.Label("Info Title", infoObject.transform, "");
		info.description = Make.Label("Info Description", infoObject.transform, "");
		// Transfer and close get no listener here; they are only handed to the InfoPanel.
		info.transferButton = Make.Button("Transfer " + side, infoObject.transform, "TRANSFER", null);
		info.cancelButton = Make.Button("Close Info " + side, infoObject.transform, "CLOSE", null);
		info.usablesEventCode = usablesEvent;
		GameObject usables = Make.Object("Use " + side, infoObject.transform);
		usables.AddComponent<RectTransform>();
		usables.AddComponent<Collapser>();
		var usablesDrawer = usables.AddComponent<StaticDrawer>();
		usablesDrawer.updateEventCode = usablesEvent;
		// Drawers are given the template's StackableButton component, not a copy of it.
		usablesDrawer.button = stackableButton.GetComponent<StackableButton>();
		return panel;
	}

	/// <summary>
	/// A drawer that shows at most 3 items, 4 units apart, when collapsed and spreads them 32 units
	/// apart when unfolded, either way in 2 steps over 0.1 s.
	/// </summary>
	static CollapsibleDrawer Drawer(Transform parent, string name, string updateEvent, string code)
	{
		GameObject go = Make.Object(name, parent);
		go.AddComponent<CanvasGroup>();
		go.AddComponent<InvisibleHat>();
		var collapser = go.AddComponent<Collapser>();
		collapser.collapseTime = 0.1f;
		collapser.collapseSteps = 2;
		collapser.collapsedDy = 4;
		collapser.collapsedItemLimit = 3;
		collapser.unfoldTime = 0.1f;
		collapser.unfoldSteps = 2;
		collapser.unfoldDy = 32;
		collapser.collapseCurve = AnimationCurve.Linear(0, 0, 1, 1);
		collapser.unfoldCurve = AnimationCurve.Linear(0, 0, 1, 1);
		// The prefix test is exact and case-sensitive: "Inventory Left" gets an
		// InventoryTransferManager, "Ground Left" an InteractionTransferManager.
		TransferManager transfers = name.StartsWith("Inventory") ? (TransferManager)go.AddComponent<InventoryTransferManager>() : go.AddComponent<InteractionTransferManager>();
		transfers.code = code;
		var flicks = go.AddComponent<FlickSubscriber>();
		// Flicks up and down fold the drawer, on top of the sideways flicks ActionsPanel
		// subscribes.
		flicks.onFlickUp.AddListener(collapser.UnfoldAnimated);
		flicks.onFlickDown.AddListener(collapser.CollapseAnimated);
		var drawer = go.AddComponent<CollapsibleDrawer>();
		drawer.updateEventCode = updateEvent;
		drawer.button = stackableButton.GetComponent<StackableButton>();
		drawer.topIcon = Content.Icon(name.StartsWith("Inventory") ? "bag" : "ground");
		drawer.keepTopIcon = true;
		// The capacity label is made under the parent panel, a sibling of the drawer rather than
		// its child; CancellingDrawer reads it from there.
		drawer.capacityText = Make.Label(name + " Capacity", parent, "");
		return drawer;
	}

	static Targeting TargetingDrawer(Transform canvas, string side, DirectionalPad pad)
	{
		GameObject go = Make.Object("Targeting " + side, canvas);
		go.AddComponent<CanvasGroup>();
		go.AddComponent<InvisibleTopHat>().isOn = true;
		var targeting = go.AddComponent<Targeting>();
		targeting.trajectoryMark = trajectoryMark;
		targeting.secondaryMark = secondaryMark;
		targeting.directionalPad = pad;
		// Confirm and cancel both go through ConfirmTarget, with true and false; NEXT steps the
		// target by 1.
		Make.Button("Confirm Target", go.transform, "CONFIRM", () => targeting.ConfirmTarget(true));
		Make.Button("Cancel Target", go.transform, "CANCEL", () => targeting.ConfirmTarget(false));
		Make.Button("Next Target", go.transform, "NEXT", () => targeting.NextTarget(1));
		return targeting;
	}

	/// <summary>The drawer of a mode the player leaves by cancelling (objectified, inside walls).</summary>
	static Cancelling CancellingDrawer(Transform canvas, string name, string mode, CollapsibleDrawer inventory, CollapsibleDrawer ground)
	{
		GameObject go = Make.Object(name, canvas);
		go.AddComponent<CanvasGroup>();
		go.AddComponent<InvisibleTopHat>().isOn = true;
		var cancelling = go.AddComponent<Cancelling>();
		// The mode string is the event code the Cancelling drawer listens on: "stationary mode" or
		// "moving around mode".
		cancelling.eventCode = mode;
		// Only the capacity labels' objects are handed over, not the drawers.
		cancelling.invCapacityText = inventory.capacityText.gameObject;
		cancelling.groundCapacityText = ground.capacityText.gameObject;
		Make.Button("Cancel " + name, go.transform, "CANCEL", cancelling.Cancel);
		return cancelling;
	}

	/// <summary>
	/// The pad's arrows and wait key, row by row as they sit in the cross (the tutorial unlocks
	/// them in that order): a tap steps, a long press walks until released; while aiming they
	/// move the aim.
	/// </summary>
	static void PadArrows(DirectionalPad pad, Targeting left, Targeting right)
	{
		foreach (string[] arrow in new[] { new[] { "North", "n" }, new[] { "West", "w" }, new[] { "Wait", "wait" }, new[] { "East", "e" }, new[] { "South", "s" } })
		{
			// Each closure below captures this iteration's code, for example "w" for the West
			// button.
			string dir = arrow[1];
			// The Button gets no click listener; tap, long press and release all come through the
			// LongPress added next. "West" is labelled "WEST".
			Button button = Make.Button(arrow[0], pad.transform, arrow[0].ToUpper(), null);
			var press = button.gameObject.AddComponent<LongPress>();
			// A tap goes to the pad and to both targeting drawers alike.
			press.onClick.AddListener(() => {
				pad.MoveInDirection(dir);
				left.MoveInDirection(dir);
				right.MoveInDirection(dir);
			});
			// Long press and release reach only the pad, never the targeting drawers.
			press.onLongPress.AddListener(() => pad.LongPress(dir));
			press.onRelease.AddListener(pad.StopMovement);
		}
	}

	static void ExplanationPanel(Transform canvas)
	{
		GameObject go = Make.Object("Explanation", canvas);
		go.AddComponent<CanvasGroup>();
		go.AddComponent<InvisibleTopHat>().isOn = true;
		var panel = go.AddComponent<ExplanationPanel>();
		panel.icon = Make.Object<Image>("Explanation Icon", go.transform);
		panel.title = Make.Label("Explanation Title", go.transform, "");
		panel.description = Make.Label("Explanation Text", go.transform, "");
		// Unlike a power entry's, this CostPanel is kept in a field of the explanation panel.
		panel.costPanel = Costs(go.transform);
	}

	/// <summary>Each cost holds its number itself, where the CostPanel finds it even while hidden, and a unit after it.</summary>
	static CostPanel Costs(Transform parent)
	{
		var costs = Make.Object<CostPanel>("Costs", parent);
		costs.hpCost = Make.Label("HP Cost", costs.transform, "").gameObject;
		// Each unit label is a child of its number's object, so turning a cost's object off turns
		// its unit off with it.
		Make.Label("Unit", costs.hpCost.transform, "HP");
		costs.spCost = Make.Label("SP Cost", costs.transform, "").gameObject;
		Make.Label("Unit", costs.spCost.transform, "SP");
		costs.cooldown = Make.Label("Cooldown", costs.transform, "").gameObject;
		Make.Label("Unit", costs.cooldown.transform, "TURNS TO COOL DOWN");
		return costs;
	}

	/// <summary>
	/// The powers panel ("show powers"), hidden until shown: the points to spend, and an entry per
	/// power (up to the five slots): name, level, the level pips "Pip 1".."Pip 4", costs and
	/// explanation. Close hides it. The character creation scene can use it as it is.
	/// </summary>
	public static PowersPanel PowersPanel(Transform canvas)
	{
		GameObject go = Make.Object("Powers Panel", canvas);
		go.AddComponent<CanvasGroup>();
		var hat = go.AddComponent<InvisibleTopHat>();
		hat.isOn = true;
		var panel = go.AddComponent<PowersPanel>();
		panel.pointsText = Make.Label("Points To Spend", go.transform, "");
		// Five entries, one per power slot.
		panel.entries = new GameObject[5];
		for (int i = 0; i < panel.entries.Length; i++)
		{
			GameObject entry = Make.Object("Power " + (i + 1), go.transform);
			Make.Label("Name", entry.transform, "");
			Make.Label("Level", entry.transform, "");
			// The loop runs from 0 through Ability.MAX_LEVEL inclusive, giving MAX_LEVEL + 1 pips;
			// each pip's level is one less than the number in its name and label.
			for (int level = 0; level <= Ability.MAX_LEVEL; level++)
			{
				Button button = Make.Button("Pip " + (level + 1), entry.transform, "" + (level + 1), null);
				var pip = button.gameObject.AddComponent<AbilityLevelButton>();
				pip.level = level;
				pip.selectedColor = Color.white;
				pip.filledColor = new Color(1, 0.5f, 0, 1);
				pip.emptyColor = new Color(0.3f, 0.3f, 0.3f, 1);
				button.gameObject.AddComponent<AudioFeedback>().staticSfx = Content.clickSfx;
				// A click on a pip sounds the click clip through AudioFeedback and calls
				// ProcessClick.
				button.onClick.AddListener(pip.ProcessClick);
			}
			// The entry's costs are made as its child but not stored here.
			Costs(entry.transform);
			Make.Label("Explanation", entry.transform, "");
			panel.entries[i] = entry;
		}
		// Close puts the hat back on, hiding the panel.
		Make.Button("Close Powers", go.transform, "CLOSE", () => hat.PutOn(true));
		return panel;
	}

	/// <summary>The in-game menu: save and quit, give up, powers, options and help.</summary>
	static Button Menu(Transform canvas, UI ui)
	{
		// The menu holds its buttons while active and is switched off once they are all made.
		GameObject menu = Make.Object("Menu", canvas);
		ui.menu = menu;
		var shouter = menu.AddComponent<Shouter>();
		// The open button lives on the canvas, not in the menu, so it stays visible while the menu
		// is off; it turns the menu on, tells the UI and shouts "menu on".
		Button open = Make.Button("Menu Button", canvas, "MENU", () => {
			menu.SetActive(true);
			ui.HandleInput("showMenu");
			shouter.Shout("menu on");
		});
		ui.saveAndExitButton = Make.Button("Save and Quit", menu.transform, "SAVE & QUIT", () => ui.HandleInput("save&quit"));
		ui.quitButton = Make.Button("Give Up", menu.transform, "GIVE UP", () => ui.HandleInput("give up"));
		Make.Button("Powers", menu.transform, "POWERS", () => ui.HandleInput("showPowers"));
		ui.finishTutorialButton = Make.Button("Finish Tutorial", menu.transform, "FINISH TUTORIAL", () => ui.HandleInput("finishTutorial"));
		// The finish-tutorial button starts hidden.
		ui.finishTutorialButton.gameObject.SetActive(false);
		Options options = OptionsPanel(canvas, false);
		InvisibleHat optionsHat = options.GetComponent<InvisibleHat>();
		Make.Button("Options", menu.transform, "OPTIONS", () => {
			// The options are set up again each time the button is pressed, before their hat is
			// toggled.
			options.Init();
			optionsHat.Toggle();
		});
		InvisibleHat helpHat = HelpPanel(canvas);
		Make.Button("Help", menu.transform, "HELP", helpHat.Toggle);
		// BACK hides the menu and shouts "menu off" without passing any input to the UI.
		Make.Button("Close Menu", menu.transform, "BACK", () => {
			menu.SetActive(false);
			shouter.Shout("menu off");
		});
		menu.SetActive(false);
		// The open button is returned so the tutorial can be given it.
		return open;
	}

	static GameObject GameOverPanel(Transform canvas)
	{
		var over = Make.Object<GameOver>("Game Over", canvas);
		Make.Label("Game Over Text", over.transform, "GAME OVER");
		Make.Button("Continue", over.transform, "CONTINUE", over.Continue);
		// The panel starts off; its object goes to game.gameOverMessage.
		over.gameObject.SetActive(false);
		return over.gameObject;
	}

	/// <summary>
	/// The end of a hunt, on a canvas of its own since the UI canvas fades out before it: the
	/// eyeballs capture the hunted yokai, then the game won panel shows its legend.
	/// </summary>
	static void SummoningScreen()
	{
		Transform canvas = Make.Canvas("Summoning");
		canvas.gameObject.AddComponent<CanvasGroup>();
		canvas.gameObject.AddComponent<InvisibleTopHat>().isOn = true;
		var screen = canvas.gameObject.AddComponent<SummoningScreen>();
		// The delays are 1 and 2, for the eyeballs and the legend.
		screen.eyeballDelay = 1;
		screen.legendDelay = 2;
		screen.eyeballThing = Eyeballs(canvas);
		// When the eyeball animation completes, the screen's Captured is called.
		screen.eyeballThing.onComplete.AddListener(screen.Captured);
		screen.yokaiIcon = Make.Object<Image>("Summoned Yokai", canvas);
		screen.yokaiIcon.gameObject.AddComponent<Animator>();
		screen.yokaiName = Make.Label("Summoned Name", canvas, "");
		// The game won panel is put on this same canvas.
		GameWonPanel(canvas);
	}

	static void GameWonPanel(Transform canvas)
	{
		GameObject go = Make.Object("Game Won", canvas);
		go.AddComponent<CanvasGroup>();
		go.AddComponent<InvisibleTopHat>().isOn = true;
		var won = go.AddComponent<GameWonDialogue>();
		won.legend = Make.Label("Legend", go.transform, "");
		Make.Button("To Mortuary", go.transform, "TO THE MORTUARY", won.ProceedToMortuary);
	}

	static void DebugConsole(Transform canvas, Game game, AbilityDrawer abilitiesLeft, AbilityDrawer abilitiesRight, DirectionalPad padLeft, DirectionalPad padRight)
	{
		GameObject go = Make.Object("Console", canvas);
		go.transform.position = new Vector3(-1000, 0, 0);
		var field = go.AddComponent<InputField>();
		// Text ends up at game.ProcessCommand when editing of the field ends.
		field.onEndEdit.AddListener(game.ProcessCommand);
		var console = go.AddComponent<DebugConsole>();
		console.background = Make.Object("Console Background", go.transform);
		console.background.SetActive(false);
		console.abilityDrawerLeft = abilitiesLeft;
		console.abilityDrawerRight = abilitiesRight;
		console.directionalPadLeft = padLeft;
		console.directionalPadRight = padRight;
		// The console moves in 2 steps of 0.01 s each.
		console.curve = AnimationCurve.Linear(0, 0, 1, 1);
		console.steps = 2;
		console.stepTime = 0.01f;
		Button toggle = Make.Button("Console Button", canvas, ">", console.Toggle);
		// The button object holds an Image, so GetComponentInChildren finds the "Text" label
		// Make.Button made inside it.
		console.buttonText = toggle.GetComponentInChildren<Text>();
	}

	static Tutorial Tutorial(Transform canvas, UI ui, Button menuButton, MessageLog log, DirectionalPad padLeft, DirectionalPad padRight, CollapsibleDrawer inventoryLeft, CollapsibleDrawer groundLeft, InfoPanel infoLeft, CollapsibleDrawer inventoryRight, CollapsibleDrawer groundRight, InfoPanel infoRight)
	{
		// The tutorial object sits at the scene root, not on the canvas, and starts inactive.
		GameObject go = Make.Object("Tutorial", null);
		go.SetActive(false);
		go.AddComponent<AnimationHelper>();
		var tutorial = go.AddComponent<Tutorial>();
		tutorial.ui = ui.gameObject;
		tutorial.menuButton = menuButton;
		tutorial.messageLog = log;
		tutorial.dpadOptionGroup = Make.Object("Pad Side Choice", canvas);
		tutorial.directionalPadLeft = padLeft.gameObject;
		tutorial.directionalPadRight = padRight.gameObject;
		tutorial.touchIconPrefab = touchIcon;
		// The tutorial gets each drawer's Collapser, the component Drawer added, not the drawer
		// itself.
		tutorial.inventoryLeft = inventoryLeft.GetComponent<Collapser>();
		tutorial.groundLeft = groundLeft.GetComponent<Collapser>();
		tutorial.infoPanelLeft = infoLeft;
		tutorial.inventoryRight = inventoryRight.GetComponent<Collapser>();
		tutorial.groundRight = groundRight.GetComponent<Collapser>();
		tutorial.infoPanelRight = infoRight;
		tutorial.flickFadeInOutTime = 0.2f;
		tutorial.flickFadeInOutCurve = AnimationCurve.Linear(0, 0, 1, 1);
		tutorial.flickAnimationTime = 0.5f;
		tutorial.flickAnimationRest = 0.5f;
		tutorial.flickAnimationCurve = AnimationCurve.Linear(0, 0, 1, 1);
		// The tutorial's omamori item comes from Content.
		tutorial.tutorialOmamori = Content.Item("Tutorial Omamori");
		return tutorial;
	}
}
