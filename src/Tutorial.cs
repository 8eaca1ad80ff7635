/*
 * Builds and runs a scripted tutorial floor. Init fills the level with decor, effects, items,
 * monsters and ScriptHook effects, and each hook's event posts guidance to the log through
 * EventManager. The inventory lesson is a chain of handlers: each one removes its own listener,
 * subscribes the next, sets demoState and calls ShowDemo. ShowDemo starts a looping touch-icon
 * animation and limits drawer buttons and flicks to the gesture being taught. UpdateDpadCoroutine
 * chooses the left or right panels from Persistence.DPAD and must run before ShowDemo reads them;
 * menu events pause and restore the demo through savedState.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Tutorial : MonoBehaviour {
	/// <summary>
	/// Steps of the inventory lesson in the order the handlers advance through them. ShowDemo
	/// switches on the current step, and NOTHING and FINISHED are the two states that hide the
	/// touch icon and lift every restriction.
	/// </summary>
	private enum DemoState {
		NOTHING = 0,
		DOUBLE_TAP = 1,
		PICK_UP_FLICK = 2,
		OPEN_FLICK = 3,
		TAP_ITEM = 4,
		TAP_CANCEL = 5,
		DROP_DOWN_FLICK = 6,
		CLOSE_FLICK = 7,
		FINISHED = 8
	}

	/// <summary>
	/// Current lesson step. Handlers set it before calling ShowDemo, and HideTouchIcon and
	/// ShowTouchIcon swap it with savedState around the menu.
	/// </summary>
	private DemoState demoState;
	private Inventory playerInventory;
	/// <summary>
	/// The demo coroutine that is running now. Every demo loops forever, so ShowDemo stops this one
	/// before it starts another; otherwise two animations would drive the same icon.
	/// </summary>
	private IEnumerator demoEnumerator;
	public GameObject ui;
	public Button menuButton;
	public MessageLog messageLog;
	public GameObject dpadOptionGroup;
	public GameObject directionalPadLeft;
	public GameObject directionalPadRight;
	public GameObject touchIconPrefab;
	private AnimationHelper animationHelper;
	private TouchIcon touchIcon;
	public Collapser inventoryLeft;
	public Collapser groundLeft;
	public InfoPanel infoPanelLeft;
	public Collapser inventoryRight;
	public Collapser groundRight;
	public InfoPanel infoPanelRight;
	/// <summary>
	/// These three fields are filled by UpdateDpadCoroutine with the panels on the side opposite
	/// the d-pad. They stay null until it has run once.
	/// </summary>
	private Collapser inventory;
	private Collapser ground;
	private InfoPanel infoPanel;
	public float flickFadeInOutTime;
	public AnimationCurve flickFadeInOutCurve;
	/// <summary>
	/// The flick move takes flickAnimationTime seconds along flickAnimationCurve, then the icon
	/// rests for flickAnimationRest seconds before the next loop.
	/// </summary>
	public float flickAnimationTime;
	public float flickAnimationRest;
	public AnimationCurve flickAnimationCurve;
	public GameObject tutorialOmamori;
	private Game game;
	private string playerName;
	private CollapsibleDrawer inventoryDrawer;
	private CollapsibleDrawer groundDrawer;
	private FlickSubscriber inventoryFlickSubscriber;
	private FlickSubscriber groundFlickSubscriber;
	/// <summary>
	/// Interactable flags, assigned in order to the active d-pad's child buttons. All start false,
	/// so the pad stays locked until ClosedLog enables entry 3 and ClosedInventoryListener enables
	/// all five.
	/// </summary>
	private bool[] dpadState = new bool[5];
	/// <summary>
	/// Inventory size taken when the tutorial starts. PickUpItemsListener counts pickups relative
	/// to it, so items the player already carries do not count.
	/// </summary>
	private int playerItemsCount;

	/// <summary>
	/// The touch icon is created under the UI root and hidden, and ShowDemo turns it on when a
	/// gesture demo runs.
	/// </summary>
	private void Awake() {
		animationHelper = GetComponent<AnimationHelper>();
		touchIcon = Instantiate(touchIconPrefab, ui.transform, false).GetComponent<TouchIcon>();
		touchIcon.gameObject.SetActive(false);
		dpadOptionGroup.SetActive(false);
	}


	/// <summary>
	/// Must be called once after the level exists. Order matters here: the log double tap is
	/// blocked, and the menu button and d-pad stay disabled, until the delayed welcome step
	/// releases them.
	/// </summary>
	public void Init(Game game) {
		this.game = game;
		// Display name of the player's yokai, used inside several log messages.
		playerName = YokaiIndex.yokai[game.playerMonster.yokaiIndex].givenName;
        // Stays blocked until the 1.5 s delayed action below clears it, so the log cannot be
        // opened before the prompt appears.
        messageLog.GetComponent<DoubleClick>().blocked = true;
		messageLog.unfoldedEvent.AddListener(OpenedLog);
		EventManager.TriggerEventNoArgs("tutorial menu");

		// Add generic decor
		game.level.AddDecor(DecorIndex.MakeDecor(3, new Vector3(11, 1)));
		game.level.AddDecor(DecorIndex.MakeDecor(7, new Vector3(4, 25)));
		game.level.AddDecor(DecorIndex.MakeDecor(7, new Vector3(3, 25)));
		game.level.AddDecor(DecorIndex.MakeDecor(7, new Vector3(2, 25)));
        game.level.AddDecor(DecorIndex.MakeDecor(11, new Vector3(17, 39)));
        game.level.AddDecor(DecorIndex.MakeDecor(11, new Vector3(17, 36)));
        game.level.AddDecor(DecorIndex.MakeDecor(12, new Vector3(22, 36)));
        game.level.AddDecor(DecorIndex.MakeDecor(12, new Vector3(22, 39)));

		// Add generic effects
        var effects = new[] {8, 8, 6, 8, 8};
        // Paired by index with effects through counter, so the two arrays must keep the same
        // length. For example, the third position (4, 24) gets effect 6.
        var effectsPos = new[] {
        	new Vector3(2, 24),// 8  left
			new Vector3(3, 24),// 8  left
			new Vector3(4, 24),// 6  left
			new Vector3(22, 37),// 8 right
			new Vector3(17, 37),// 8 right
        };

        var counter = 0;
		foreach (var pos in effectsPos) {
			var effect = EffectIndex.MakeEffect(effects[counter++], pos);
			effect.Init(null, game.level);
			game.level.AddEffect(effect);
		}

		// Each of these positions gets an item made from the same index 401.
		var seasoningsPos = new[] {
			new Vector3(20, 38), // sea pig
			new Vector3(19, 38), // sausage
			new Vector3(20, 37), // ketchup
			new Vector3(19, 37), // mustard
		};

		foreach (var pos in seasoningsPos) {
			var item = ItemIndex.MakeItem(401, pos);
			game.level.AddItem(item);
		}

		// Make player hungry
		game.playerMonster.GetComponent<Hunger>().ModifyCalories(-350);
        // Read after the hunger change. Every hook below that is placed relative to the player
        // uses this starting tile.
        Vector3 playerPos = game.playerMonster.transform.position;

        // Add an item to the players right
        Vector3 itemAPos = playerPos + new Vector3(3, 0, 0);
		// Three items are stacked on one tile 3 units right of the player. PickUpItemsListener
		// expects exactly three pickups here before it moves on to the open-flick step.
		Item itemA = ItemIndex.MakeItem(101, itemAPos); // wax gourd
		game.level.AddItem(itemA);
		Item itemB = ItemIndex.MakeItem(401, itemAPos);
		game.level.AddItem(itemB);
		Item itemC = ItemIndex.MakeItem(200, itemAPos);
		game.level.AddItem(itemC);

		// Add Script Hook on top of item
		ScriptHook hook;
		// Effect index 14 is cast to ScriptHook, and the hook's UnityEvent is wired to ReachedItem
		// on the item tile.
		hook = (ScriptHook)EffectIndex.MakeEffect(14, itemAPos);
		hook.Init(null, game.level);
		game.level.AddEffect(hook);
		hook.hook.AddListener(ReachedItem);

		// Add script hook above the player
        Vector3 doorHookPos = playerPos + new Vector3(0, 2, 0);
        // Two tiles above the player, wired to ReachedDoor.
        ScriptHook doorHook = (ScriptHook)EffectIndex.MakeEffect(14, doorHookPos);
        doorHook.Init(null, game.level);
        game.level.AddEffect(doorHook);
        doorHook.hook.AddListener(ReachedDoor);

        // Add a second script hook further above
        Vector3 aboveForSecondHook = doorHookPos + new Vector3(0, 4, 0);
        // Four tiles above the door hook, so six above the player.
        hook = (ScriptHook)EffectIndex.MakeEffect(14, aboveForSecondHook);
		hook.Init(null, game.level);
		game.level.AddEffect(hook);
		hook.hook.AddListener(WalkedSome);

		// Lay a spider web on the player's left
		Vector3 webHookPos = new Vector3(14, 23);
		// At (14, 23), one row below the first block of webs, so it is reached before the webs
		// are.
		ScriptHook webHook = (ScriptHook)EffectIndex.MakeEffect(14, webHookPos);
		webHook.Init(null, game.level);
		game.level.AddEffect(webHook);
		webHook.hook.AddListener(BeforeSpiderWeb);
		// Two groups of webs: a 2x2 block at (14..15, 24..25) and a pair at (5..6, 27). Effect
		// index 13 is cast to SpiderWeb.
		Vector3[] webs = new[] {
			new Vector3(14, 24), 
			new Vector3(15, 24), 
			new Vector3(14, 25), 
			new Vector3(15, 25),
			new Vector3(5, 27), 
			new Vector3(6, 27),
		};
		foreach (var webPos in webs) {			
			var web = (SpiderWeb)EffectIndex.MakeEffect(13, webPos);
			web.Init(null, game.level);
			game.level.AddEffect(web);
		}

		// Add script hook on top of the spider web where player will spot hitodama 
		Vector3 spotHitodamaPos = new Vector3(6, 25, 0);
		hook = (ScriptHook) EffectIndex.MakeEffect(14, spotHitodamaPos);
		hook.Init(null, game.level);
		game.level.AddEffect(hook);
		hook.hook.AddListener(SeenHitodama);

		// Add a hitodama to be killed
		World world = GameObject.Find("World").GetComponent<World>();
		Vector3 hitodamaPos = new Vector3(6, 22, 0);
		Actor hitodama = world.PlaceMonsterDebug(game, game.level, 5, hitodamaPos);
		hitodama.GetComponent<HitodamaBrain>().wasKilled.AddListener(KilledHitodama);

		// Add monsters lying in ambush
		Vector3[] nopperabousPositions = {
			new Vector3(22, 38, 0),
			new Vector3(22, 37, 0),
		};

		// Each monster with index 20 gets a fresh Ambush state, initialised with a null second
		// argument and set as its "ambushing" FSM state.
		foreach (var pos in nopperabousPositions) {
			var nopperabou = world.PlaceMonsterDebug(game, game.level, 20, pos);
			Ambush ambush = new Ambush();
			ambush.Init(nopperabou, null);
			nopperabou.brain.SetFsmState(ambush, "ambushing");
		}

		// Move player to the end of the actor order
		game.level.ChangeActorIndex(game.playerMonster, game.level.GetActors().Count - 1);
		game.level.AdvanceActor();

		// Add door trigger script hooks
        Vector3 doorTriggerPos = new Vector3(4, 28, 0);
        hook = (ScriptHook) EffectIndex.MakeEffect(14, doorTriggerPos);
		hook.Init(null, game.level);
		game.level.AddEffect(hook);
		hook.hook.AddListener(LeftHitodamaRoom);

		// Add minimap trigger script hooks
        Vector3 mapTriggerPos = new Vector3(4, 38, 0);
  
		hook = (ScriptHook) EffectIndex.MakeEffect(14, mapTriggerPos);
		hook.Init(null, game.level);
		game.level.AddEffect(hook);
		hook.hook.AddListener(ExplainMinimap);

		Vector3 endRoomTrigger = new Vector3(15, 38, 0);
        ScriptHook endRoomHook = (ScriptHook) EffectIndex.MakeEffect(14, endRoomTrigger);
        endRoomHook.Init(null, game.level);
        game.level.AddEffect(endRoomHook);
        endRoomHook.hook.AddListener(SeenNopperabou);

        var classItemTriggerPos = new Vector3(23, 38);
        ScriptHook pastNopperabouHook = (ScriptHook)EffectIndex.MakeEffect(14, classItemTriggerPos);
        pastNopperabouHook.Init(null, game.level);
        game.level.AddEffect(pastNopperabouHook);
        pastNopperabouHook.hook.AddListener(PastNopperabou);

        var amuletPos = new Vector3(35, 33);
        ScriptHook amuletHook = (ScriptHook) EffectIndex.MakeEffect(14, amuletPos);
        amuletHook.Init(null, game.level);
        game.level.AddEffect(amuletHook);
        amuletHook.hook.AddListener(Amulet);
        // This MakeItem overload builds the item from the tutorialOmamori prefab. It shares its
        // tile with the Amulet hook.
        var amulet = ItemIndex.MakeItem(tutorialOmamori, amuletPos);
        game.level.AddItem(amulet);

        // Start listening for player items
        playerInventory = game.playerMonster.GetComponent<Inventory>();
        // Subscribes before taking the baseline count. The count is read right away, so no pickup
        // can slip in between.
        playerInventory.inventoryUpdated.AddListener(PickUpItemsListener);
        playerItemsCount = playerInventory.GetItems().Count;

		// Finally, start explaining
		EventManager.TriggerEvent ("log", new Dictionary<string, object> {
			{"message" , "Welcome to the tutorial floor of Yōdanji!"}
		});
		// Runs 1.5 s later: shows the double-tap prompt, unblocks the log, enables the menu and
		// starts the DOUBLE_TAP demo. By then UpdateDpadCoroutine has already picked the panels
		// that ShowDemo uses.
		StartCoroutine(animationHelper.DelayedAction(1.5f, () => {
			EventManager.TriggerEvent ("log", new Dictionary<string, object> {
				{"message" , "_userAction this message to begin."},
				{"_userAction", "Double tap"}
			});
			messageLog.GetComponent<DoubleClick>().blocked = false;
			demoState = DemoState.DOUBLE_TAP;
			menuButton.interactable = true;
			ShowDemo();
		}));

		// Set non-tappable UI
		demoState = DemoState.NOTHING;
		menuButton.interactable = false;
		UpdateDpad();
	}


    // Initial messages

	private void OpenedLog() {
		// Three separate log events are posted. Each unfold listener is removed afterwards so the
		// explanation is given only once.
		EventManager.TriggerEvent ("log", new Dictionary<string, object> {
			{"message" , "To close _entity, _userAction again anywhere in the log area."},
			{"_entity", "game log"},
			{"_userAction", "double tap"}
		});
		EventManager.TriggerEvent ("log", new Dictionary<string, object> {
			{"message" , "Consult it often and your chances to survive will surely increase!"}
		});
		EventManager.TriggerEvent ("log", new Dictionary<string, object> {
			{"message" , "This is _entity, which contains plethora of useful information, including tutorial messages."},
			{"_entity", "game log"}
		});

		// RemoveAllListeners drops every unfold listener on messageLog, not only OpenedLog. The
		// fold listener added next moves the lesson on.
		messageLog.unfoldedEvent.RemoveAllListeners();
		messageLog.foldedEvent.AddListener(ClosedLog);
	}

	private void ClosedLog() {
		EventManager.TriggerEvent ("log", new Dictionary<string, object> {
			{"message" , "Proceed to the stack of _entity on your right."},
			{"_entity", "items"}
		});

		messageLog.foldedEvent.RemoveAllListeners();

		// Enables only d-pad entry 3. Setting NOTHING and calling UpdateDpad re-applies the
		// buttons, hides the icon and lifts all drawer restrictions until ReachedItem fires.
		dpadState[3] = true;
		demoState = DemoState.NOTHING;
		UpdateDpad();
	}

	// Reached Item Listener

	private void ReachedItem() {
		EventManager.TriggerEvent ("log", new Dictionary<string, object> {
			{"message" , "_userAction an _entity in the dotted box to pick it up."},
			{"_userAction", "Flick across"},
			{"_entity", "item"}
		});
		EventManager.TriggerEvent ("log", new Dictionary<string, object> {
			{"message" , "Dotted box shows _entity on the ground."},
			{"_entity", "items"}
		});
		// Starts the pick-up flick demo. The player is already standing on the three-item stack.
		demoState = DemoState.PICK_UP_FLICK;
		ShowDemo();
	}

	// Pick up items listener
	private void PickUpItemsListener(List<Item> items) {
		// Compares against the baseline. With a starting count of 2, totals of 3, 4 and 5 give the
		// three messages in turn, and any other total, such as a drop or a jump of two, matches no
		// branch.
		if (items.Count == 1 + playerItemsCount) {
			EventManager.TriggerEvent ("log", new Dictionary<string, object> {
				{"message" , "Box with a lid is your inventory. Keep on _userAction."},
				{"_userAction", "flicking"}
			});
		} else if (items.Count == 2 + playerItemsCount) {
			EventManager.TriggerEvent ("log", new Dictionary<string, object> {
				{"message" , "Notice how numbers under the boxes change. One more _entity to go!"},
				{"_entity", "item"}
			});
		} else if (items.Count == 3 + playerItemsCount) {
			EventManager.TriggerEvent ("log", new Dictionary<string, object> {
				{"message" , "_userAction to see all of your _entity."},
				{"_userAction", "Flick upwards"},
				{"_entity", "items"}
			});
			// After the third pickup this listener is removed and the open listener is attached to
			// whichever inventory collapser UpdateDpadCoroutine chose last.
			playerInventory.inventoryUpdated.RemoveListener(PickUpItemsListener);
			inventory.unfolded.AddListener(InventoryOpenedListener);
			demoState = DemoState.OPEN_FLICK;
			ShowDemo();
		}
	}

	// Inventory Open Listener
	private void InventoryOpenedListener() {
		EventManager.TriggerEvent ("log", new Dictionary<string, object> {
			{"message" , "_userAction any _entity to see what it does."},
			{"_userAction", "Tap"},
			{"_entity", "item"}
		});
		// Each handler in the chain unsubscribes itself and subscribes the next, so every step
		// runs once and in order.
		inventory.unfolded.RemoveListener(InventoryOpenedListener);
		infoPanel.showedInfo.AddListener(TappedItemListener);
		demoState = DemoState.TAP_ITEM;
		ShowDemo();
	}

	// Tapped Item Listener
	private void TappedItemListener() {
		infoPanel.showedInfo.RemoveListener(TappedItemListener);
		infoPanel.hidInfo.AddListener(ClosedItemInfo);
		EventManager.TriggerEvent ("log", new Dictionary<string, object> {
			{"message" , "Tap 'cancel' to stop looking at it."}
		});
		// Uses the title text currently shown by the info panel as the entity, so the message
		// names the item that was tapped.
		EventManager.TriggerEvent ("log", new Dictionary<string, object> {
			{"message" , "What a wonderful _entity!"},
			{"_entity", infoPanel.title.text}
		});
		demoState = DemoState.TAP_CANCEL;
		ShowDemo();
	}

	private void ClosedItemInfo() {
		infoPanel.hidInfo.RemoveListener(ClosedItemInfo);
		// Subscribes to any inventory update, so the next change of any kind moves the lesson to
		// CLOSE_FLICK.
		playerInventory.inventoryUpdated.AddListener(DroppedItemListener);
		EventManager.TriggerEvent ("log", new Dictionary<string, object> {
			{"message" , "_userAction an _entity in the inventory to drop it (it's okay, you can pick it up again later)"},
			{"_userAction", "Flick across"},
			{"_entity", "item"}
		});
		demoState = DemoState.DROP_DOWN_FLICK;
		ShowDemo();
	}

	// Dropped Item Listener
	private void DroppedItemListener(List<Item> items) {
		playerInventory.inventoryUpdated.RemoveListener(DroppedItemListener);
		EventManager.TriggerEvent ("log", new Dictionary<string, object> {
			{"message" , "Finally, _userAction to collapse the list of _entity."},
			{"_userAction", "flick downwards"},
			{"_entity", "items"}
		});
		inventory.collapsed.AddListener(ClosedInventoryListener);
		demoState = DemoState.CLOSE_FLICK;
		ShowDemo();
	}

	// Closed Inventory Listener
	private void ClosedInventoryListener() {
		inventory.collapsed.RemoveListener(ClosedInventoryListener);
		EventManager.TriggerEvent ("log", new Dictionary<string, object> {
			{"message" , "Head for the _entity."},
			{"_entity", "door"}
		});
		EventManager.TriggerEvent ("log", new Dictionary<string, object> {
			{"message" , "And that's it for inventory management!"},
			{"_entity", "items"}
		});
		// The lesson is over. All five d-pad buttons are enabled, and UpdateDpad then calls
		// ShowDemo in FINISHED, which clears every restriction for good.
		demoState = DemoState.FINISHED;
		dpadState = new[] {true, true, true, true, true};
		UpdateDpad();
	}

	// Reached door listener
	private void ReachedDoor() {
		EventManager.TriggerEvent ("log", new Dictionary<string, object> {
			{"message" , "Simply walk into the _entity to open it or tap the _entity1 at the bottom of the screen."},
			{"_entity", "door"},
			{"_entity1", "door icon"},
		});
	}

	// Walked some listener
	private void WalkedSome() {
		EventManager.TriggerEvent("log", new Dictionary<string, object> {
			{"message", "Did you know you could walk faster by _userAction any of the directional keys? Of course you did."},
			{"_userAction", "longpressing"}
		});
	}

	private void BeforeSpiderWeb() {
		// Yokai indexes 5 and 7 get the variant that adds the immunity sentence.
		if (game.playerMonster.yokaiIndex == 5 || game.playerMonster.yokaiIndex == 7) {
			EventManager.TriggerEvent("log", new Dictionary<string, object> {
				{"message", "_entity - the ever-present bane of dungeons! It immoblizes and lowers one's evasion and accuracy. You, however, are immune to it."},
				{"_entity", "Spiderweb"}
			});
		} else {
			EventManager.TriggerEvent("log", new Dictionary<string, object> {
				{"message", "_entity - the ever-present bane of dungeons! It immoblizes and lowers one's evasion and accuracy."},
				{"_entity", "Spiderweb"}
			});
		}
	}

	// Seen Hitodama listener
	private void SeenHitodama() {
		// Index 5 gets the variant that calls hitodama useless. Either way, the spotted-enemy line
		// is posted after the explanation.
		if (game.playerMonster.yokaiIndex == 5) {
			EventManager.TriggerEvent("log", new Dictionary<string, object> {
				{"message", "_entity, though, are harmless. And because you are playing one yourself, pretty useless to you too."},
				{"_entity", "Hitodama"}
			});
		} else {
			EventManager.TriggerEvent("log", new Dictionary<string, object> {
				{"message", "_entity, though, are harmless. Walk into one to absorb it and level up."},
				{"_entity", "Hitodama"}
			});
		}
		EventManager.TriggerEvent ("log", new Dictionary<string, object> {
			{"message" , playerName + " has spotted an _entity!"},
			{"_entity", "enemy"}
		});
	}

    private void KilledHitodama() {
        // The 0.1 s delay posts this message a moment after the kill event rather than during it;
        // the other delayed hooks below do the same.
        StartCoroutine(animationHelper.DelayedAction(0.1f, () => {
            EventManager.TriggerEvent("log", new Dictionary<string, object> {
                {"message", "Feel the power! Now you should be ready for the next room."}
            });
        }));
    }

    private void LeftHitodamaRoom() {
        StartCoroutine(animationHelper.DelayedAction(0.1f, () => {
            EventManager.TriggerEvent("log", new Dictionary<string, object> {
                {"message", "You can _userAction an ability icon to see what it does (this works for items too)."},
                 {"_userAction", "longpress"}
            });
        }));
    }

    private void ExplainMinimap() {
        StartCoroutine(animationHelper.DelayedAction(0.1f, () => {
            EventManager.TriggerEvent("log", new Dictionary<string, object> {
                { "message", "Did you know you could _userAction minimap to make it less mini?" },
                { "_userAction", "tap" }
            });
        }));
    }

    private void SeenNopperabou() {
		EventManager.TriggerEvent ("log", new Dictionary<string, object> {
			{"message" , "And don't forget about those _entity. Good luck!"},
			{"_entity", "items"}
		});
		EventManager.TriggerEvent ("log", new Dictionary<string, object> {
			{"message" , "Better stay in the hallway least you get surrounded! Lure them in by pressing 'wait' key or use a ranged attack should you have one." }
		});
    }

    private void PastNopperabou() {
        Attributes stats = game.playerMonster.stats;
        // The first branch needs both hp and sp to be full. Otherwise yokai index 20 gets the
        // variant that adds the skeleton note, and every other yokai gets the plain rest advice.
        if (stats.hp.currentValue == stats.hp.maximumValue && stats.sp.currentValue == stats.sp.maximumValue) {
            EventManager.TriggerEvent("log", new Dictionary<string, object> {
                {"message", playerName + " emerges victorious! Continue to claim the spoils." },
            });
        } 
        else if (game.playerMonster.yokaiIndex == 20) { 
            EventManager.TriggerEvent("log", new Dictionary<string, object> {
                {"message", playerName + " emerges victorious! Now would be a great time to rest up by _userAction the 'wait' key. Of course, this does not work for Skeletons. Sorry!"},
                 {"_userAction", "longpressing"}
            });  
        }
		else {
            EventManager.TriggerEvent("log", new Dictionary<string, object> {
                {"message", playerName + " emerges victorious! Now would be a great time to rest up by _userAction the 'wait' key."},
                 {"_userAction", "longpressing"}
            });
        }
    }

    private void Amulet() {
        EventManager.TriggerEvent ("log", new Dictionary<string, object> {
            {"message" , "Congratulations on beating the tutorial! Pick up the amulet to go back to character selection screen." },
        });
    }

    /// <summary>
    /// Counts "new satiation level" events. This field is separate from the local counter used in
    /// Init.
    /// </summary>
    private int counter = 0;
    private void HungerListener(Dictionary<string, object> dict) {
	  // Only the second event posts the message; after that the count passes 2 and never matches
	  // again. The event dictionary is ignored.
	  if ((counter += 1) != 2) return;
	  EventManager.TriggerEvent("log", new Dictionary<string, object> {
			{"message" , "Health and spirit do not regenerate when you become _famished, and it's quite possible to _starving to death."},
		 {"_famished", "famished"},
		 {"_starving", "starve"},
		});
	}

	// Ask players to respond using a certain type of flick.
	private void ShowDemo() {
		// Stops the running loop before a new one is picked. Without this, the old and new
		// animations would both move the icon.
		if (demoEnumerator != null) {
			StopCoroutine(demoEnumerator);
			demoEnumerator = null;
		}

		Vector3 start = Vector3.zero;
		Vector3 finish = Vector3.zero;

		// Read for every state, including NOTHING, so inventory must already have been set by
		// UpdateDpadCoroutine.
		RectTransform rtInventory = inventory.GetComponent<RectTransform>();
		switch (demoState) {
			case DemoState.DOUBLE_TAP:
				// Double tap demo on message log
				RectTransform rtMessageLog = messageLog.GetComponent<RectTransform>();
				// Only this case reparents the icon under the log's parent. Later cases keep that
				// parent, and only PICK_UP_FLICK copies the inventory's anchors; the steps after
				// it rely on those anchors.
				touchIcon.transform.SetParent(messageLog.transform.parent, false);
				touchIcon.rectTransform.pivot = rtMessageLog.pivot;
				touchIcon.rectTransform.anchorMin = rtMessageLog.anchorMin;
				touchIcon.rectTransform.anchorMax = rtMessageLog.anchorMax;
				// Taps about 200 units right of and 5 below the log's anchored position.
				demoEnumerator = DoubleTap(rtMessageLog.anchoredPosition.x + 200, rtMessageLog.anchoredPosition.y - 5);

				// Deactivate inventory interactivity
				inventoryDrawer.SetAllButtonsInteractive(false);
				groundDrawer.SetAllButtonsInteractive(false);
				// All-true on both panels during the double-tap step. The all-false call for
				// NOTHING and FINISHED is the unrestricted case.
				inventoryFlickSubscriber.RestrictFlicks(
					true, true, true, true);
				groundFlickSubscriber.RestrictFlicks(
					true, true, true, true);

				break;

			case DemoState.PICK_UP_FLICK:
				// Sideways flick demo on inventory
				start = new Vector3(rtInventory.anchoredPosition.x - 60, rtInventory.anchoredPosition.y);
				finish = new Vector3(rtInventory.anchoredPosition.x + 10, rtInventory.anchoredPosition.y);

				// The flick direction mirrors with the d-pad side. For example, with DPAD_RIGHT
				// and an inventory at x = 0, the icon moves from x = 60 to x = -10.
				if (Persistence.DPAD == Persistence.DPAD_RIGHT) {
					start = new Vector3(rtInventory.anchoredPosition.x + 60, rtInventory.anchoredPosition.y);
					finish = new Vector3(rtInventory.anchoredPosition.x - 10, rtInventory.anchoredPosition.y);
				}
				touchIcon.rectTransform.pivot = rtInventory.pivot;
				touchIcon.rectTransform.anchorMin = rtInventory.anchorMin;
				touchIcon.rectTransform.anchorMax = rtInventory.anchorMax;
				demoEnumerator = Flick(start, finish);

				// Deactivate inventory interactivity
				inventoryDrawer.SetAllButtonsInteractive(false);
				groundDrawer.SetAllButtonsInteractive(false);
				inventoryFlickSubscriber.RestrictFlicks(
					true, true, true, true);
				// The ground panel receives the pick-up flick, and each side leaves a single
				// false, matching the direction of the demonstrated flick.
				if (Persistence.DPAD == Persistence.DPAD_RIGHT) {
					groundFlickSubscriber.RestrictFlicks(
						false, true, true, true);
				} else {
					groundFlickSubscriber.RestrictFlicks(
						true, true, false, true);
				}
				break;

			case DemoState.OPEN_FLICK:
				// Bottom to top flick demo on inventory
				start = new Vector3(rtInventory.anchoredPosition.x, rtInventory.anchoredPosition.y);
				finish = new Vector3(rtInventory.anchoredPosition.x, rtInventory.anchoredPosition.y + 55);
				demoEnumerator = Flick(start, finish);

				// Deactivate inventory interactivity
				inventoryDrawer.SetAllButtonsInteractive(false);
				groundDrawer.SetAllButtonsInteractive(false);
				// Only the fourth flag is false here, the open flick drawn upwards from the
				// inventory's position by 55 units.
				inventoryFlickSubscriber.RestrictFlicks(
					true, true, true, false);
				groundFlickSubscriber.RestrictFlicks(
					true, true, true, true);
				break;

			case DemoState.TAP_ITEM:
				// Tap demo on inventory item
				demoEnumerator = EndlessTap(rtInventory.anchoredPosition.x, rtInventory.anchoredPosition.y + 65);

				// Activate inventory interactivity
				inventoryDrawer.SetAllButtonsInteractive(true);
				groundDrawer.SetAllButtonsInteractive(false);
				inventoryFlickSubscriber.RestrictFlicks(
					true, true, true, true);
				groundFlickSubscriber.RestrictFlicks(
            true, true, true, true);
				break;


			case DemoState.TAP_CANCEL:
				// Tap demo on cancel button
				float dx = -70;
				if (Persistence.DPAD == Persistence.DPAD_RIGHT) {
					dx = 70;
				}
				demoEnumerator = EndlessTap(rtInventory.anchoredPosition.x + dx, rtInventory.anchoredPosition.y - 4);

				// Deactivate inventory interactivity
				inventoryDrawer.SetAllButtonsInteractive(false);
				groundDrawer.SetAllButtonsInteractive(false);
				inventoryFlickSubscriber.RestrictFlicks(
					true, true, true, true);
				groundFlickSubscriber.RestrictFlicks(
					true, true, true, true);
				break;

			case DemoState.DROP_DOWN_FLICK:
				// Sideways flick demo on items
				start = new Vector3(rtInventory.anchoredPosition.x + 10, rtInventory.anchoredPosition.y + 32);
				finish = new Vector3(rtInventory.anchoredPosition.x - 60, rtInventory.anchoredPosition.y + 32);
				if (Persistence.DPAD == Persistence.DPAD_RIGHT) {
					start = new Vector3(rtInventory.anchoredPosition.x - 10, rtInventory.anchoredPosition.y + 32);
					finish = new Vector3(rtInventory.anchoredPosition.x + 60, rtInventory.anchoredPosition.y + 32);
				}
				demoEnumerator = Flick(start, finish);

				// Deactivate inventory interactivity
				inventoryDrawer.SetAllButtonsInteractive(false);
				groundDrawer.SetAllButtonsInteractive(false);
				groundFlickSubscriber.RestrictFlicks(
					true, true, true, true);
				if (Persistence.DPAD == Persistence.DPAD_RIGHT) {
					inventoryFlickSubscriber.RestrictFlicks(
						true, true, false, true);
				} else {
					inventoryFlickSubscriber.RestrictFlicks(
						false, true, true, true);
				}
				break;

			case DemoState.CLOSE_FLICK:
				// Top to bottom flick demo on inventory
				start = new Vector3(rtInventory.anchoredPosition.x, rtInventory.anchoredPosition.y + 60);
				finish = new Vector3(rtInventory.anchoredPosition.x, rtInventory.anchoredPosition.y);
				demoEnumerator = Flick(start, finish);

				// Deactivate inventory interactivity
				inventoryDrawer.SetAllButtonsInteractive(false);
				groundDrawer.SetAllButtonsInteractive(false);
				inventoryFlickSubscriber.RestrictFlicks(
					true, false, true, true);
				groundFlickSubscriber.RestrictFlicks(
					true, true, true, true);
				break;
		}

		// demoEnumerator is still null for NOTHING and FINISHED, so nothing is started. For every
		// other state it holds the loop chosen above.
		if (demoState == DemoState.NOTHING || demoState == DemoState.FINISHED) {
			touchIcon.gameObject.SetActive(false);
			inventoryDrawer.SetAllButtonsInteractive(true);
			groundDrawer.SetAllButtonsInteractive(true);
			inventoryFlickSubscriber.RestrictFlicks(
				false, false, false, false);
			groundFlickSubscriber.RestrictFlicks(
				false, false, false, false);
		} else {
			touchIcon.gameObject.SetActive(true);
			StartCoroutine(demoEnumerator);
		}
	}

	/// <summary>
	/// Subscriptions are paired with the removals in OnDisable, with the same event names and
	/// handlers.
	/// </summary>
	private void OnEnable() {
		EventManager.StartListeningNoArgs("ui change", UpdateDpad);
		EventManager.StartListeningNoArgs("menu on", HideTouchIcon);
		EventManager.StartListeningNoArgs("menu off", ShowTouchIcon);
		EventManager.StartListening("new satiation level", HungerListener);
	}

	private void OnDisable() {
		EventManager.StopListeningNoArgs("ui change", UpdateDpad);
		EventManager.StopListeningNoArgs("menu on", HideTouchIcon);
		EventManager.StopListeningNoArgs("menu off", ShowTouchIcon);
		EventManager.StopListening("new satiation level", HungerListener);
	}

	private void UpdateDpad() {
		StartCoroutine(UpdateDpadCoroutine());
	}

	/// <summary>
	/// Waiting for the end of the frame lets UI layout changes settle before the panels and buttons
	/// are read. The panels on the side opposite the chosen d-pad are used, and ShowDemo re-applies
	/// the current step to them.
	/// </summary>
	private IEnumerator UpdateDpadCoroutine() {
		yield return new WaitForEndOfFrame();
		GameObject dpad;
		if (Persistence.DPAD == Persistence.DPAD_RIGHT) {
			dpad = directionalPadRight;
			infoPanel = infoPanelLeft;
			inventory = inventoryLeft;
			ground = groundLeft;
		} else {
			dpad = directionalPadLeft;
			infoPanel = infoPanelRight;
			inventory = inventoryRight;
			ground = groundRight;
		}
		inventoryDrawer = inventory.GetComponent<CollapsibleDrawer>();
		groundDrawer = ground.GetComponent<CollapsibleDrawer>();
		inventoryFlickSubscriber = inventory.GetComponent<FlickSubscriber>();
		groundFlickSubscriber = ground.GetComponent<FlickSubscriber>();

		int index = 0;
		// Buttons get dpadState entries in GetComponentsInChildren order.
		var buttons = dpad.GetComponentsInChildren<Button>();
		foreach (var button in buttons) {
			button.interactable = dpadState[index++];
		}
		ShowDemo();
	}

	/// <summary>
	/// demoState as it was when the menu opened. ShowTouchIcon restores it unless the lesson has
	/// finished.
	/// </summary>
	private DemoState savedState;

	private void ShowTouchIcon() {
		if (demoState != DemoState.FINISHED) {
			demoState = savedState;
			ShowDemo();
		}
	}

	private void HideTouchIcon() {
		savedState = demoState;
		demoState = DemoState.NOTHING;
		ShowDemo();
	}

	// Animation utilities

	// press at the position and release shortly after
	private IEnumerator Tap(float x, float y) {
		// Holds the press for 0.2 s before releasing.
		touchIcon.rectTransform.anchoredPosition = new Vector3(x, y, 0);
		touchIcon.Press();
		yield return new WaitForSeconds(0.2f);
		touchIcon.Release();
	}

	// wait forever and keep tapping
	private IEnumerator EndlessTap(float x, float y) {
		// Each cycle is a 0.2 s tap plus a 0.7 s pause, 0.9 s in all. It runs until ShowDemo stops
		// it.
		while (true) {
			yield return Tap(x, y);
			yield return new WaitForSeconds(0.7f);
		}
	}

	// wait forever and keep double tapping
	private IEnumerator DoubleTap(float x, float y) {
		// Two taps 0.2 s apart, then a 0.7 s pause, so each cycle takes 1.3 s.
		while (true) {
			yield return Tap(x, y);
			yield return new WaitForSeconds(0.2f);
			yield return Tap(x, y);
			yield return new WaitForSeconds(0.7f);
		}
	}

	// start at the position for certain interval, then move to finish and wait for a interval
	private IEnumerator Flick(Vector3 start, Vector3 finish) {
		// Each cycle presses at start, waits 0.1 s, moves to finish over flickAnimationTime,
		// releases, then waits flickAnimationRest.
		while (true) {
			// Start from position
			touchIcon.rectTransform.anchoredPosition = start;
			touchIcon.Press();
			yield return new WaitForSeconds(0.1f);

			// Move to finish
			yield return animationHelper.MoveFromTo(touchIcon.rectTransform,
				start, finish, flickAnimationTime, flickAnimationCurve);
			touchIcon.Release();
			yield return new WaitForSeconds(flickAnimationRest);
		}
	}
}
