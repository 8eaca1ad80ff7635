/*
 * Runs a turn-based dungeon run in a Unity scene: it builds or restores levels, turns one actor
 * into the player, and steps every actor through a long-lived iterator that pauses for animations
 * and player input. Player input arrives as "step game" events, and the StepGame coroutine then
 * pulls GameResult values from ProcessGame, waiting out blocking times, side-effect delays and
 * pauses between pulls until a result says not to resume. Changing level stores the old level in
 * levelSnapshots by index, then either rebuilds a stored level or generates a new one, animating
 * tiles ring by ring around the player. The nested Snapshot captures a run for save and resume,
 * while game over or a boss kill deletes the save, records an ending in stats and may upload the
 * score.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using System;
using System.Runtime.Serialization;

public class Game : MonoBehaviour {
	[HideInInspector]
	public Level level;
	[HideInInspector]
	public int currentLevelIndex;

	public GameObject gameOverMessage;
	public MessageLog messageLog;

	[HideInInspector]
	public Actor playerMonster;
	private Actor currentActor;
	private PlayerBrain player;

	private World world;
	public int startingLevelIndex;

	[HideInInspector]
	public int safeguard;

	/// <summary>
	/// Created once on the first ProcessGame call and kept across StepGame runs, so the turn loop
	/// resumes exactly where it last yielded.
	/// </summary>
	private IEnumerator<GameResult> iterator;
	private List<IAction> actions;
	/// <summary>
	/// Left set while an infinite block is pending, so the same action is performed again when the
	/// loop resumes.
	/// </summary>
	private IAction currentAction;
	/// <summary>
	/// One entry per level index; a run that starts deeper than level 0 gets null placeholders for
	/// the skipped indices.
	/// </summary>
	private List<Level.Snapshot> levelSnapshots;
	private List<Level> levels;

	private UnityEngine.Events.UnityAction<Dictionary<string, object>> pauseListener;
	private UnityEngine.Events.UnityAction<Dictionary<string, object>> resumeListener;

	private GameManager gameManager;

	/// <summary>
	/// Set while a step is being processed; StepGameListener drops new input until StepGame clears
	/// it.
	/// </summary>
	private bool ignoringInput;

	public AudioClip playerDeathSfx;

	public AudioClip dungeonBgm;
	public AudioClip lastLevelBgm;

	[HideInInspector]
	public GameMode gameMode;

	public Tutorial tutorial;

	[HideInInspector]
	public List<int> collectedAmulets;

	/// <summary>
	/// Ends the StepGame loop and parks the turn iterator so it stops producing turns.
	/// </summary>
	private bool isGameFinished;

	/// <summary>
	/// Latest result yielded by the turn loop; the pause and resume listeners toggle its
	/// infiniteBlock flag, which StepGame waits on frame by frame.
	/// </summary>
	private GameResult gameResult;

	/// <summary>
	/// Actor index of the summoned boss, or -1 on a new run; each "died" event is compared against
	/// it.
	/// </summary>
	public int bossActorIndex;

	public bool showDebugInfo;

	/// <summary>
	/// Set only when a new run starts and consumed by the first MakeMonsterIntoPlayer, which grants
	/// the starting amulet.
	/// </summary>
	private bool startingTheGame;

	/// <summary>
	/// Largest delay requested through "side effect" events since StepGame last waited on it.
	/// </summary>
	private float sideEffectsBlockingTime;

	[HideInInspector]
	public Stats stats;
	
	/// <summary>
	/// The listeners are kept in fields so OnDisable can unregister the same delegate instances;
	/// while paused, StepGame spins on infiniteBlock until "resume" clears it.
	/// </summary>
	private void OnEnable() {
		pauseListener = args => {
			if (gameResult != null) {
				gameResult.infiniteBlock = true;
			}
		};
		resumeListener = args => {
			if (gameResult != null) {
				gameResult.infiniteBlock = false;
			}
		};

		EventManager.StartListening("pause", pauseListener);
		EventManager.StartListening("resume", resumeListener);

		EventManager.StartListeningOneArg("step game", StepGameListener);
		EventManager.StartListening("step game", StepGameListener);

		EventManager.StartListeningNoArgs("save & quit", SaveAndQuit);

		EventManager.StartListeningNoArgs("block input", BlockInputListener);
		EventManager.StartListeningOneArg("unblock input", UnBlockInputListener);

		EventManager.StartListeningOneArg("side effect", SideEffectListener);

		EventManager.StartListeningOneArg("boss", BossListener);

		EventManager.StartListeningNoArgs("game over continue", GameOverContinueListener);

		EventManager.StartListeningOneArg("died", ActorDiedListener);
	}

	/// <summary>
	/// Mirrors every registration in OnEnable with the same delegates, so a disabled Game receives
	/// no events.
	/// </summary>
	private void OnDisable() {
		EventManager.StopListening("pause", pauseListener);
		EventManager.StopListening("resume", resumeListener);

		EventManager.StopListeningOneArg("step game", StepGameListener);
		EventManager.StopListening("step game", StepGameListener);

		EventManager.StopListeningNoArgs("save & quit", SaveAndQuit);

		EventManager.StopListeningNoArgs("block input", BlockInputListener);
		EventManager.StopListeningOneArg("unblock input", UnBlockInputListener);

		EventManager.StopListeningOneArg("side effect", SideEffectListener);

		EventManager.StopListeningOneArg("boss", BossListener);

		EventManager.StopListeningNoArgs("game over continue", GameOverContinueListener);

		EventManager.StopListeningOneArg("died", ActorDiedListener);
	}

	/// <summary>
	/// Runs as a coroutine because the tile collapse and grow animations span many frames.
	/// </summary>
	public void ChangeLevel(Stairs stairs, int direction) {
		StartCoroutine(ChangeLevelCoroutine(stairs, direction));
	}

	private IEnumerator ChangeLevelCoroutine(Stairs stairs, int direction) {
		EventManager.TriggerEventNoArgs("ui conceal");

		// The turn order moves past the player before the player is taken off the level, and the
		// level is snapshotted without the player in it.
		level.AdvanceActor();
		level.RemoveActor(playerMonster);
		
		levelSnapshots[currentLevelIndex] = level.TakeSnapshot();

		// Hides the old level one ring at a time, 0.01 s apart; TileCircles yields 19 rings, so
		// this takes at least about 0.19 s.
		var oldLevelTileCircles = TileCircles();
		foreach (var tileCircle in oldLevelTileCircles) {
			foreach (Transform tile in tileCircle) {
				tile.localScale = Vector3.zero;
			}
			yield return new WaitForSeconds(0.01f);
		}

		// Destroying the master transform removes the old level's scene objects; only the snapshot
		// stored above survives.
		Destroy(level.masterTransform.gameObject);
		
		currentLevelIndex = stairs.destination;

		// An index already inside levelSnapshots is a stored level; any other index is generated
		// and appended. For example, with snapshots for 0 and 1 (Count 2), going to 2 generates a
		// level, while going back to 0 rebuilds the stored one.
		if (currentLevelIndex < levelSnapshots.Count) {
			world.MakeLevel(this, gameMode, currentLevelIndex, levelSnapshots[currentLevelIndex]);

			var snapshot = levelSnapshots[currentLevelIndex];
			// Removes the player's own entry from the stored snapshot, so Restore does not bring
			// back a second copy of the player; the player is placed at the arrival stairs
			// instead.
			for (int i = 0; i < snapshot.actorSnapshots.Count; i++) {
				if (snapshot.actorSnapshots[i].actorIndex == playerMonster.actorIndex) {
					snapshot.actorSnapshots.RemoveAt(i);
					break;
				}
			}
			
			var pos = level.stairsList[stairs.destinationStairs].transform.position;
			PlacePlayer(pos);

			// Restores the other actors only after the player is placed on the rebuilt level.
			level.Restore(this, snapshot);

			level.RefreshVisibility(playerMonster.fov);
		} else {
			world.MakeLevel(this, gameMode, currentLevelIndex, null);
			PlacePlayer(level.stairsList[stairs.destinationStairs].transform.position);

			level.RefreshVisibility(playerMonster.fov);

			// Gives the player one action's worth of energy before the new level's first snapshot
			// is taken.
			playerMonster.energy.energy += Energy.ACTION_COST;
			levelSnapshots.Add(level.TakeSnapshot());
			
			levels.Add(level);

			// The floor statistic is 1-based: arriving at index 2 records floor 3. The 100 points
			// are awarded only on the first arrival at an index, because revisits take the branch
			// above.
			stats.maxFloorReached = Mathf.Max(currentLevelIndex + 1, stats.maxFloorReached);
			player.score += 100;

			Persistence.SaveStats(stats);
		}
		
		// Applies effects on the arrival tile and runs the player's turn executor, then forces a
		// full visibility recompute.
		level.ApplyEffects(playerMonster);
		playerMonster.turnExecutor.ExecuteTurn(playerMonster);
		
		level.DirtyVisibility();
		level.RefreshVisibility(playerMonster.fov);
		
		// Collapses the new level's rings to zero scale before the UI is revealed, then grows them
		// back one ring at a time.
		var newLevelTileCircles = TileCircles();
		foreach (var tileCircle in newLevelTileCircles) {
			foreach (Transform tile in tileCircle) {
				tile.localScale = Vector3.zero;
			}
		}

		EventManager.TriggerEvent("init minimap", new Dictionary<string, object> {
			{"width", level.width },
			{"height", level.height},
			{"levelIndex", currentLevelIndex }
		});
		
		EventManager.TriggerEventNoArgs("ui reveal");

		var scaleVector = new Vector3(1, 1, 1);
		foreach (var tileCircle in newLevelTileCircles) {
			foreach (Transform tile in tileCircle) {
				tile.localScale = scaleVector;
			}
			yield return new WaitForSeconds(0.01f);
		}

		TransferAction.Log(direction, stairs.destination);
		PlayBgm();

		// Clearing the block lets StepGame, which spins while infiniteBlock is set, go on after
		// the transition.
		gameResult.infiniteBlock = false;
	}

	/// <summary>
	/// Builds rings at square radius 1 to 19 around the player's tile; the player's own tile at
	/// radius 0 is not included. Each ring holds the map tiles with their stairs and doors, and,
	/// only on tiles the player currently sees, the actors, items, effects and decor there.
	/// </summary>
	private List<List<Transform>> TileCircles() {
		var tileCircles = new List<List<Transform>>();

		var playerPos = playerMonster.transform.position;
		// Casting to int truncates the position to its tile coordinates.
		var playerPosX = (int) playerPos.x;
		var playerPosY = (int) playerPos.y;

		for (int i = 1; i < 20; i++) {
			var squareBorder = FOV.SquareBorder(playerPosX, playerPosY, i);

			var tileCircle = new List<Transform>();
			for (int j = 0, c = squareBorder.GetLength(0); j < c; j++) {
				var x = squareBorder[j, 0];
				var y = squareBorder[j, 1];

				var tilePos = new Vector3(x, y);

				// Out-of-bounds or empty cells are skipped before mapLayer, indexed [y, x], is
				// read.
				if (x < 0 || x >= level.width || y < 0 || y >= level.height || level.mapLayer[y, x] == null) {
					continue;
				}

				tileCircle.Add(level.mapLayer[y, x].transform);

				Stairs tileStairs;
				if (level.stairsByTile.TryGetValue(tilePos, out tileStairs)) {
					tileCircle.Add(tileStairs.transform);
				}

				Door door;
				if (level.doorsByTile.TryGetValue(tilePos, out door)) {
					tileCircle.Add(door.transform);
				}

				// A tile counts as currently seen when its fovMap entry equals the FOV's current
				// id.
				if (playerMonster.fov.fovMap[y, x] == playerMonster.fov.id) {
					var actor = level.ActorAt(tilePos);
					if (actor != null) {
						tileCircle.Add(actor.transform);
					}

					var items = level.ItemsAt(tilePos);
					if (items != null) {
						foreach (Item item in items.GetItems()) {
							tileCircle.Add(item.transform);
						}
					}

					var effects = level.EffectsAt(tilePos);
					if (effects != null) {
						foreach (Effect effect in effects.GetEffects()) {
							tileCircle.Add(effect.transform);
						}
					}

					DecorPile decorPile;
					if (level.decorByTile.TryGetValue(tilePos, out decorPile)) {
						foreach (Decor decor in decorPile.Decor()) {
							if (decor != null) {
								tileCircle.Add(decor.transform);
							} else {
								Debug.Log("decor is null for some reason");
							}
						}
					}
				}
			}

			tileCircles.Add(tileCircle);
		}

		return tileCircles;
	}

	private void Awake() {
		// Finds the manager by object name; the scene must contain an object called "GameManager".
		gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
		ignoringInput = false;
	}
	
	private void Start() {
		// Setup is deferred until localization reports ready, because the welcome and log messages
		// are triggered during setup.
		StartCoroutine(WaitForLanguageToLoad());
	}

	private IEnumerator WaitForLanguageToLoad() {
		//busy-wait
		while (!LocalizationManager.instance.GetIsReady()) {
			yield return null;
		}
		StartAfterLanguageLoaded();
	}

	/// <summary>
	/// Either rebuilds a saved run or starts a new one, then initializes the minimap, UI, sound and
	/// the empty action list used by the turn loop.
	/// </summary>
	private void StartAfterLanguageLoaded() {
		if (showDebugInfo) {
			Debug.Log("started!");
		}

		gameMode = gameManager.gameMode;

		isGameFinished = false;
		// These visibility flags are static, so they are reset here and do not carry over from a
		// previous run.
		Visibility.omniscience = false;
		Visibility.stairscience = false;

		levelSnapshots = new List<Level.Snapshot>();
		levels = new List<Level>();

		world = GameObject.Find("World").GetComponent<World>();
		
		stats = Persistence.LoadStats();
		EventManager.TriggerEventNoArgs("ui change");

		if (Persistence.IsCurrentGamePresent()) {
			RestoreFromSnapshot(Persistence.LoadCurrentGame());
		} else {
			startingTheGame = true;
			currentLevelIndex = startingLevelIndex;
			bossActorIndex = -1;
			// The mortuary's retry plays the last run's mode again: its circle starts empty.
			gameMode.slottedScrolls = 0;

			// Placeholders keep list positions equal to level indices: starting at 3 adds nulls
			// for 0, 1 and 2, so the new level's snapshot lands at position 3.
			if (currentLevelIndex > 0) {
				for (int i = 0; i < currentLevelIndex; i++) {
					levelSnapshots.Add(null);
				}
			}
			
			if (gameMode.mode == GameMode.TUTORIAL) {
				tutorial.gameObject.SetActive(true);
				world.MakeTutorialLevel(this, gameMode, currentLevelIndex, null);
				// In the tutorial, the player starts at the centre of the third room in the
				// level's room list.
				var shrineRoom = level.rooms[2];
				var place = new Vector3(shrineRoom.cell.centerX, shrineRoom.cell.centerY, 0);
				PlacePlayer(place);
				tutorial.Init(this);
			} else {
				// Random.Range with ints excludes its maximum, so each scroll level s becomes s-1
				// or s; for example, 5 becomes 4 or 5.
				for (var i = 0; i < world.scrollLevels.Length; i++) {
					var a = world.scrollLevels[i] - 1;
					var b = world.scrollLevels[i] + 1;
					world.scrollLevels[i] = UnityEngine.Random.Range(a, b);
				}
				world.MakeLevel(this, gameMode, currentLevelIndex, null);
				PlacePlayerInRandomRoom();
				EventManager.TriggerEvent("log", new Dictionary<string, object> {{"message", "Welcome to Yōdanji!"}});				
			}
			
			levels.Add(level);
			level.RefreshVisibility(playerMonster.fov);
			// The energy is set to exactly one action cost, so the first snapshot holds the same
			// value every time.
			playerMonster.energy.energy = Energy.ACTION_COST;
			levelSnapshots.Add(level.TakeSnapshot());

			collectedAmulets = new List<int>();
		}
		
		EventManager.TriggerEvent("init minimap", new Dictionary<string, object> {
			{"width", level.width },
			{"height", level.height},
			{"levelIndex", currentLevelIndex }
		});

		actions = new List<IAction>();

		EventManager.TriggerEvent("player name", new Dictionary<string, object> {{"name", gameManager.playerName}});
		EventManager.TriggerEventNoArgs("ui reveal");
		
		Persistence.LoadSoundSettings();
		PlayBgm();
	}

	/// <summary>
	/// Uses the first room that is not a blueprint, then keeps sampling positions inside it until
	/// one sits on a portal or has a non-empty path to some portal.
	/// </summary>
	private void PlacePlayerInRandomRoom() {
		TileCell selectedRoom = null;
		foreach (TileCell room in level.rooms) {
			if (room.cell.isBlueprint) {
				continue;
			}
			selectedRoom = room;
			break;
		}
		var position = Vector3.zero;
		var isReachable = false;
		while (!isReachable) {
			position = world.InRoomPosition(level, selectedRoom.cell);
			foreach (Vector3 portal in selectedRoom.portals) {
				if (position == portal) {
					isReachable = true;
					break;
				}
				var path = PathFinder.FindPath(level, null, position, portal);
				if (path.Length > 0) {
					isReachable = true;
					break;
				}
			}
		}
		PlacePlayer(position);
	}

	private void PlayBgm() {
		// The last level is index depth-1; every shallower level gets the dungeon track.
		SoundManager.instance.PlayBgm(world.currentLevelIndex < world.depth - 1 ? dungeonBgm : lastLevelBgm);
	}

	/// <summary>
	/// Runs before any player exists: statics and the world are restored first, then the level and
	/// its actors, and only then is the saved actor turned into the player.
	/// </summary>
	private void RestoreFromSnapshot(Snapshot snapshot) {
		currentLevelIndex = snapshot.currentLevelIndex;

		// Restores the global actor index counter saved with the run.
		YokaiIndex.actorIndex = snapshot.actorIndex;

		gameMode = snapshot.gameMode;

		foreach (var levelSnapshot in snapshot.levelSnapshots) {
			levelSnapshots.Add(levelSnapshot);
		}
		
		world.usedBlueprints = snapshot.usedBlueprints;
		// A snapshot without scroll levels keeps the World's current values.
		if (snapshot.scrollLevels != null && snapshot.scrollLevels.Length > 0) {
			world.scrollLevels = snapshot.scrollLevels;
		}
		ItemIndex.instance.placedAmulets = snapshot.placedAmulets;
		
		//order is important because references are restored in a particular order
		world.MakeLevel(this, gameMode, currentLevelIndex, levelSnapshots[currentLevelIndex]);
		level.Restore(this, levelSnapshots[currentLevelIndex]);
		// The player is found again by its saved actor index in the restored level.
		MakeMonsterIntoPlayer(level.GetActorByIndex(snapshot.playerIndex));
		player.Restore(snapshot.player);
		player.OnPositionChanged(Vector3.zero);
		level.DirtyUnitVisibility();
		level.RefreshVisibility(playerMonster.fov);

		messageLog.log = snapshot.log;
		messageLog.log.Restore();
		messageLog.ShowLog();

		// -1 means the save was read without this field (see OnDeserializing), so the player's
		// current yokai index is used instead.
		if (snapshot.originalYokaiIndex == -1) {
			gameManager.playerIndex = playerMonster.yokaiIndex;
		} else {
			gameManager.playerIndex = snapshot.originalYokaiIndex;
		}
		
		gameManager.playerName = player.givenName;
		collectedAmulets = snapshot.collectedAmulets;
		bossActorIndex = snapshot.bossActorIndex;
	}

	/// <summary>
	/// Turns any actor into the player: it adds a PlayerBrain, points the camera at it and wires
	/// its hp, sp, abilities and effects to UI events. The Change(0) and Invoke calls push the
	/// current values to the UI immediately.
	/// </summary>
	public void MakeMonsterIntoPlayer(Actor monster) {
		playerMonster = monster;
		
		player = playerMonster.gameObject.AddComponent<PlayerBrain>();
		player.SetUpStats(stats);
		playerMonster.SwitchBrains(player);

		playerMonster.visibility.UpdateMinimapSymbolColor();

		playerMonster.ClearMemory();

		Camera.main.GetComponent<FollowPlayer>().player = playerMonster.transform;
		
		playerMonster.stats.hp.changedEvent.AddListener(hp => {
			EventManager.TriggerEventOneArg("hp", hp);
		});
		playerMonster.stats.hp.Change(0);
		
		playerMonster.stats.sp.changedEvent.AddListener(mp => {
			EventManager.TriggerEventOneArg("mp", mp);
		});
		playerMonster.stats.sp.Change(0);

		EventManager.TriggerEventOneArg("ability update", playerMonster.actionPool.GetAbilities());
		playerMonster.actionPool.onActionsUpdated.AddListener(() => {
			EventManager.TriggerEventOneArg("ability update", playerMonster.actionPool.GetAbilities());
		});
		
		playerMonster.GetComponent<ActiveEffects>().ReApplyEffects();
		
		// The player's status is shown by the UI, so the overhead effects drawer and mini health
		// bar are removed from this actor.
		Destroy(playerMonster.GetComponent<ActiveEffectsDrawer>());
		Destroy(playerMonster.GetComponent<MiniHealthBarComponent>());

		// Rescans components after two were destroyed and PlayerBrain was added, so the turn
		// executor works with the current set.
		playerMonster.turnExecutor.ScanComponents();

		var effectsComponent = playerMonster.GetComponent<ActiveEffects>();
		effectsComponent.changedEvent.AddListener(effects => {
			EventManager.TriggerEventOneArg("active effects updated", effects);
		});
		effectsComponent.changedEvent.Invoke(effectsComponent.GetStatusEffects());
		
		playerMonster.GetComponent<Hunger>().ShowHungerLevel();

		if (startingTheGame) {
			startingTheGame = false;
			// On a new run only, yokai index 9 starts with an amulet; codes are rerolled until one
			// is found that has not been placed yet, and the amulet is recorded as placed and
			// collected and is worth 50 points.
			if (playerMonster.yokaiIndex == 9) {
				var itemIndex = ItemIndex.ProcureRandomItemCode(ItemIndex.AMULETS_CATEGORY, 0.5f);
				while (ItemIndex.instance.placedAmulets.Contains(itemIndex)) {
					itemIndex = ItemIndex.ProcureRandomItemCode(ItemIndex.AMULETS_CATEGORY, 0.5f);
				}
				var item = ItemIndex.MakeItem(itemIndex, playerMonster.transform.position);
				var inventory = playerMonster.GetComponent<Inventory>();
				inventory.AddItem(item);
				ItemIndex.instance.placedAmulets.Add(item.itemIndex);
				collectedAmulets.Add(item.itemIndex);
				
				stats.BumpUpCounter(stats.amuletsCollected, item.itemIndex);
				Persistence.SaveStats(stats);
				
				player.score += 50;
			}
		}
		
		EventManager.TriggerEventNoArgs("inventory update");
	}

	/// <summary>
	/// The player is created on the first call from the manager's chosen index; later calls only
	/// move the existing player.
	/// </summary>
	private void PlacePlayer(Vector3 pos) {
		if (playerMonster == null) {
			MakeMonsterIntoPlayer(YokaiIndex.MakeYokai(gameManager.playerIndex));
		}

		playerMonster.InitOnLevel(this, level, pos);
		player.OnPositionChanged(Vector3.zero);
	}

	/// <summary>
	/// Input is dropped while a step is running or after the game has ended; the flag is set before
	/// the coroutine starts, so a second event in the same frame is also dropped.
	/// </summary>
	private void StepGameListener(object actionObject) {
		if (ignoringInput || isGameFinished) {
			return;
		}
		ignoringInput = true;
		player.SetNextAction((IAction)actionObject);
		StartCoroutine(StepGame());
	}

	private void BossListener(object positionObject) {
		// Creates the boss at character level 12 at the given position and stores its actor index
		// so its death can end the run.
		var pos = (Vector3)positionObject;
		var boss = YokaiIndex.MakeYokai(world.boss, pos);
		boss.characterProgression.SetLevel(12);
		boss.InitOnLevel(this, level, pos);
		bossActorIndex = boss.actorIndex;
	}

	private void ActorDiedListener(object actorIndexObject) {
		//for final boss, make this the game over
		if(bossActorIndex == (int) actorIndexObject) {
			isGameFinished = true;
			EventManager.TriggerEvent("last comment", new Dictionary<string, object> {{"comment", "collected 3 scrolls and survived the summoning ritual!"}});
			Mortuary.hasWon = true;
			StartCoroutine(WinGameSummonedYokai());
		}
	}

	private IEnumerator WinGameSummonedYokai() {
		// Waits for the end of the frame so the death handling in progress finishes before the
		// player is marked dead and the summon screen is shown.
		yield return new WaitForEndOfFrame();
		playerMonster.status.isDead = true;

		EventManager.TriggerEventNoArgs("ui conceal");

		gameManager.capturedYokai = gameMode.yokaiIndex;
		EventManager.TriggerEventNoArgs("show summon");

		HandlePersistence();
	}

	private void GameOverContinueListener() {
		if (gameMode.mode == GameMode.TUTORIAL) {
			LoadingScreen.LoadLevel("CharacterCreation", true);
		} else {
			LoadingScreen.LoadLevel("Mortuary", false);
		}
	}

	private void BlockInputListener() {
		ignoringInput = true;
	}

	/// <summary>
	/// The optional action passed with the event is sent straight into a new step once input is
	/// allowed again.
	/// </summary>
	private void UnBlockInputListener(object action) {
		ignoringInput = false;
		if (action != null) {
			StepGameListener(action);
		}
	}

	/// <summary>
	/// Pulls results from the turn loop and waits between them: first the result's own blocking
	/// time, then any side-effect delays, then frame by frame while infiniteBlock is set. It stops
	/// when a result asks for input or the game has finished.
	/// </summary>
	private IEnumerator StepGame() {
		safeguard = 0;
		do {
			gameResult = ProcessGame();

			yield return new WaitForSeconds(gameResult.blockingTime);

			// The delay is read and zeroed before waiting, so requests that arrive during the wait
			// start another round. For example, 0.3 and 0.5 requested together cause one 0.5 s
			// wait, and a 0.2 request during that wait causes a second wait.
			while (sideEffectsBlockingTime != 0f) {
				var delay = sideEffectsBlockingTime;
				sideEffectsBlockingTime = 0f;
				yield return new WaitForSeconds(delay);
			}

			while (gameResult.infiniteBlock) {
				yield return new WaitForEndOfFrame();
			}

		} while (gameResult.shouldResume && !isGameFinished);
		
		ignoringInput = false;
		player.ignoringInput = false;
	}

	/// <summary>
	/// Keeps only the largest delay, so overlapping effects wait for the longest one rather than
	/// the sum.
	/// </summary>
	private void SideEffectListener(object timeObject) {
		float time = (float) timeObject;
		if (sideEffectsBlockingTime < time) {
			sideEffectsBlockingTime = time;
		}
	}

	/// <summary>
	/// Each call resumes the same infinite iterator by one step, so game state persists between
	/// calls and MoveNext always has a next value.
	/// </summary>
	public GameResult ProcessGame() {
		if (iterator == null) {
			iterator = CreateProcessIterator().GetEnumerator();
		}
		iterator.MoveNext();
		return iterator.Current;
	}

	/// <summary>
	/// Performs the current action, following its alternatives, and yields whenever something must
	/// be shown or waited on. When no action is pending, it picks the current actor and yields with
	/// shouldResume false if that actor needs input; otherwise it builds energy or advances to the
	/// next actor.
	/// </summary>
	private IEnumerable<GameResult> CreateProcessIterator() {
		var gameResult = new GameResult();
		while (true) {
			// After more than 10 failures by non-player actors, the actor is forced to rest so the
			// loop cannot spin on an action that keeps failing.
			if (safeguard > 10) {
				Debug.Log("infinite loop with action " + currentAction + " by " + currentActor.GetName());
				currentAction = new RestAction();
				currentAction.Bind(currentActor);
				safeguard = 0;
			}

			while (currentAction != null) {
				ActionResult result = currentAction.Perform(actions, gameResult);
				// An action may hand back an alternative, which replaces it and is performed at
				// once; the chain ends when a result has no alternative.
				while (result.alternative != null) {
					currentAction = result.alternative;
					result = currentAction.Perform(actions, gameResult);
				}
				
				level.RefreshVisibility(playerMonster.fov);

				if (gameResult.blockingTime > 0 || gameResult.infiniteBlock || sideEffectsBlockingTime > 0) {
					gameResult.shouldResume = true;
					yield return gameResult;
				}

				// The blocking time was already handed to StepGame, so it is cleared to keep the
				// next action from waiting on it again.
				gameResult.blockingTime = 0f;

				if (result.done) {
					if (result.succeeded) {
						// The tick event fires only when the player's successful action advances
						// the turn order.
						bool advance = currentAction.GetActor().FinishTurn(currentAction);
						if (advance) {
							level.AdvanceActor();
							if (currentActor == playerMonster) {
								level.tickEvent.Invoke(level);
							}
						}
					} else {
						// A failed player action is not counted; the player is simply asked for a
						// new action.
						if (currentActor != playerMonster) {
							safeguard++;
						}
					}

					//if gameResult says we should wait, don't clean the current action
					if (!gameResult.infiniteBlock) {
						currentAction = null;
					}
				}
			}
			while (currentAction == null) {
				// A death with nothing to wait for (hunger in the player's own turn) stops here too.
				if (isGameFinished) {
					yield return gameResult;
				}
				// An actor that already has enough energy and needs input stops the loop here
				// without gaining more energy.
				currentActor = level.GetCurrentActor();

				if (currentActor.energy.CanTakeTurn() && currentActor.brain.NeedsInput()) {
					gameResult.shouldResume = false;
					yield return gameResult;
				}

				// Gain is called only when the actor cannot act yet; if its speed does not bring
				// it to a turn, the next actor is tried.
				if (currentActor.energy.CanTakeTurn() || currentActor.energy.Gain(currentActor.stats.Speed())) {
					if (currentActor.brain.NeedsInput()) {
						if (level.IsDirty()) {
							level.RefreshVisibility(playerMonster.fov);
						}
						gameResult.shouldResume = false;
						yield return gameResult;
					}
					currentAction = currentActor.GetAction();
				} else {
					level.AdvanceActor();
				}
			}
		}
	}

	/// <summary>
	/// Input is blocked and the save is removed right away; the game over screen, music stop and
	/// death sound follow 0.75 s later.
	/// </summary>
	public void GameOver() {
		ignoringInput = true;
		isGameFinished = true;
		HandlePersistence();
		StartCoroutine(ShowGameOverScreen(0.75f));
	}

	private IEnumerator ShowGameOverScreen(float delay) {
		yield return new WaitForSeconds(delay);
		SoundManager.instance.StopBgm();
		EventManager.TriggerEventOneArg("play sfx", playerDeathSfx);
		gameOverMessage.SetActive(true);
	}

	public void PerformDelayedAction(IEnumerator coroutine, float delay) {
		StartCoroutine(_PerformDelayedAction(coroutine, delay));
	}

	/// <summary>
	/// Returns true as soon as any point of the trajectory lies on a currently seen tile; an empty
	/// trajectory returns false.
	/// </summary>
	public bool SeenByThePlayer(Vector2[] trajectory) {
		foreach (var v in trajectory) {
			if (playerMonster.fov.fovMap[(int)v.y, (int)v.x] == playerMonster.fov.id) {
				return true;
			}
		}

		return false;
	}

	public bool SeenByThePlayer(Vector2 pos) {
		// Reads fovMap as [y, x], with the position truncated to tile coordinates.
		return playerMonster.fov.fovMap[(int) pos.y, (int) pos.x] == playerMonster.fov.id;
	}

	private IEnumerator _PerformDelayedAction(IEnumerator coroutine, float delay) {
		yield return new WaitForSeconds(delay);
		StartCoroutine(coroutine);
	}

	/// <summary>
	/// Everything needed to resume a run; the lists, log and game mode are the live objects, so the
	/// snapshot shares them until it is serialized. OptionalField lets a stream that lacks those
	/// fields still be read.
	/// </summary>
	[Serializable]
	public class Snapshot {
		public PlayerBrain.Snapshot player;
		public int playerIndex;
		public List<Level.Snapshot> levelSnapshots;
		public int currentLevelIndex;
		public Log log;
		public int actorIndex;
		public List<string> usedBlueprints;
		public List<int> placedAmulets;
		public GameMode gameMode;
		public List<int> collectedAmulets;
		[OptionalField]
		public int bossActorIndex;
		[OptionalField] public int[] scrollLevels;
		[OptionalField] public int originalYokaiIndex;

		public Snapshot(Game game) {
			
			player = game.player.TakeSnapshot();
			playerIndex = game.playerMonster.actorIndex;

			levelSnapshots = new List<Level.Snapshot>();
			currentLevelIndex = game.currentLevelIndex;
			// The list of level snapshots is copied before the current entry is replaced with a
			// fresh snapshot, so the game's own list is left unchanged.
			foreach (var snapshot in game.levelSnapshots) {
				levelSnapshots.Add(snapshot);
			}
			levelSnapshots[currentLevelIndex] = game.level.TakeSnapshot();
			
			log = game.messageLog.log;

			actorIndex = YokaiIndex.actorIndex;

			usedBlueprints = game.world.usedBlueprints;
			
			placedAmulets = ItemIndex.instance.placedAmulets;
			
			gameMode = game.gameMode;

			collectedAmulets = game.collectedAmulets;
			bossActorIndex = game.bossActorIndex;
			scrollLevels = game.world.scrollLevels;
			originalYokaiIndex = game.gameManager.playerIndex;
		}

		[OnDeserializing]
		private void OnDeserializing(StreamingContext context) {
			originalYokaiIndex = -1;
		}
	}

	/// <summary>
	/// Debug console: space-separated tokens, where positions are offsets from the player's tile.
	/// For example, "itm 3 1 0" creates item 3 one tile to the right of the player. Any parse,
	/// index or null failure is caught and reported in the log.
	/// </summary>
	public void ProcessCommand(string command) {
		if (playerMonster == null) {
			return;
		}

		var tokens = command.Split(' ');

		var playerPos = playerMonster.transform.position;

		try {
			switch (tokens[0]) {
				case "hp":
					playerMonster.stats.hp.Set(int.Parse(tokens[1]));
					break;
				case "mhp":
					playerMonster.stats.hp.SetMax(int.Parse(tokens[1]));
					break;
				case "sp":
					playerMonster.stats.sp.Set(int.Parse(tokens[1]));
					break;
				case "msp":
					playerMonster.stats.sp.SetMax(int.Parse(tokens[1]));
					break;
				case "abi":
					var abilityIndex = int.Parse(tokens[1]);
					var abilityLevel = int.Parse(tokens[2]);
					var abilities = player.actionPool.GetAbilities();
					abilities[abilityIndex].level = abilityLevel;
					EventManager.TriggerEventOneArg("ability update", abilities);
					break;
				case "mon":
					var yokaiIndex = int.Parse(tokens[1]);
					var offsetX = int.Parse(tokens[2]);
					var offsetY = int.Parse(tokens[3]);
					var occupied = level.ActorAt(new Vector3(playerPos.x + offsetX, playerPos.y + offsetY, 0));
					// "mon" does nothing if the target tile already holds an actor; an optional
					// fifth token sets the new monster's level.
					if (occupied != null) {
						return;
					}
					var brain = world.PlaceMonsterDebug(this, level, yokaiIndex, new Vector3(playerPos.x + offsetX, playerPos.y + offsetY));
					if (tokens.Length >= 5) {
						var brainlevel = int.Parse(tokens[4]);
						brain.characterProgression.SetLevel(brainlevel);
					}
					break;
				case "dec":
					var decorIndex = int.Parse(tokens[1]);
					offsetX = int.Parse(tokens[2]);
					offsetY = int.Parse(tokens[3]);
					var decor = DecorIndex.MakeDecor(decorIndex, new Vector3(playerPos.x + offsetX, playerPos.y + offsetY));
					level.AddDecor(decor);
					break;
				case "itm":
					var itemIndex = int.Parse(tokens[1]);
					offsetX = int.Parse(tokens[2]);
					offsetY = int.Parse(tokens[3]);
					var item = ItemIndex.MakeItem(itemIndex, new Vector3(playerPos.x + offsetX, playerPos.y + offsetY));
					level.AddItem(item);
					break;
				case "sef":
					offsetX = int.Parse(tokens[1]);
					offsetY = int.Parse(tokens[2]);
					var effectIndex = int.Parse(tokens[3]);
					var duration = int.Parse(tokens[4]);
					var actor = level.ActorAt(new Vector3(playerPos.x + offsetX, playerPos.y + offsetY));
					var statusEffect = StatusEffectIndex.MakeStatusEffect(effectIndex);
					statusEffect.Init(actor, duration);
					actor.GetComponent<ActiveEffects>().AddStatusEffect(statusEffect);
					break;
				case "bestow":
					offsetX = int.Parse(tokens[1]);
					offsetY = int.Parse(tokens[2]);
					actor = level.ActorAt(new Vector3(playerPos.x + offsetX, playerPos.y + offsetY));
					abilityIndex = int.Parse(tokens[3]);
					abilityLevel = int.Parse(tokens[4]);
					abilities = actor.actionPool.GetAbilities();
					abilities[abilityIndex].level = abilityLevel;					
					break;
				case "seed":
					EventManager.TriggerEvent("log", new Dictionary<string, object> {{"message", "" + world.lastUsedSeed}});					
					break;
				case "lock":
					yokaiIndex = int.Parse(tokens[1]);
					var lockValue = int.Parse(tokens[2]);
					// A lock value of 0 locks the yokai; any other value unlocks it, and the
					// change is saved at once.
					YokaiIndex.yokai[yokaiIndex].state = lockValue == 0 ? YokaiEntry.State.Locked : YokaiEntry.State.Unlocked;
					YokaiIndex.SaveYokaiInfo();
					
					EventManager.TriggerEvent("log", new Dictionary<string, object> {{"message", YokaiIndex.yokai[yokaiIndex].yokaiName + " " + (lockValue == 0 ? "locked" : "unlocked")}});					
					break;
				case "god":
					var godValue = int.Parse(tokens[1]);
					// Any nonzero value enables god mode by making the player unable to die.
					playerMonster.status.canDie = godValue == 0;
					
					EventManager.TriggerEvent("log", new Dictionary<string, object> {{"message", "god mode " + (godValue == 0 ? "disabled" : "enabled")}});					
					break;
				case "eff":
					var effectType = int.Parse(tokens[1]);
					offsetX = int.Parse(tokens[2]);
					offsetY = int.Parse(tokens[3]);
					var effect = EffectIndex.MakeEffect(effectType, new Vector3(playerPos.x + offsetX, playerPos.y + offsetY));
					effect.Init(null, level);
					level.AddEffect(effect);
					break;
			}
		} catch {
			EventManager.TriggerEvent("log", new Dictionary<string, object> {{"message", "command aborted: incorrent arguments"}});					
		}
	}

	private void SaveAndQuit() {
		// The snapshot is built from the live state, including a fresh snapshot of the current
		// level, before the scene is left.
		var snapshot = new Snapshot(this);
		Persistence.Save(snapshot);
		Persistence.SaveStats(stats);

		LoadingScreen.LoadLevel("TitleMenu", false);
	}
	
	/// <summary>
	/// The current save is deleted first, so a finished run cannot be resumed; tutorial runs stop
	/// there and record no ending.
	/// </summary>
	private void HandlePersistence() {
		Persistence.DeleteCurrentGame();

		if (gameMode.mode == GameMode.TUTORIAL) {
			return;
		}
		
		var ending = new Stats.Ending(
			player.score,
			gameManager.playerIndex,
			gameManager.playerName,
			playerMonster.characterProgression.level + 1,
			player.comment,
			DateTime.Now.ToString("yyyy/MM/dd")
		);
		// The index returned for the new ending is handed to the mortuary, along with the flag
		// that a run was played.
		Mortuary.selectedIndex = stats.AddEnding(ending);
		Mortuary.hasPlayed = true;
		
		Persistence.SaveStats(stats);

		// Only endings with a positive score are uploaded.
		if (ending.score > 0) {
			StartCoroutine(Upload(ending));
		}		
	}

	

	/// <summary>
	/// Posts the yokai index, name and score as a form, with "ō" in the name replaced by "|"; the
	/// only result is a logged error or a success message.
	/// </summary>
	private IEnumerator Upload(Stats.Ending ending) {
		var form = new WWWForm();
		form.AddField("yid", ending.yokaiIndex.ToString());
		form.AddField("name", ending.nickname.Replace("ō", "|"));
		form.AddField("score", ending.score.ToString());
		var www = new WWW("https://scores.example/app/content/APP_ID/add_record.php", form);
		yield return www;
		if (!string.IsNullOrEmpty(www.error)) {
			Debug.Log(www.error);
		}
		else {
			Debug.Log("Score upload complete!");
		}
		
	}
}
