/*
 * Holds the runtime state of one dungeon level: the tile grid plus registries of actors, item
 * piles, effect piles, decor piles, doors and stairs. Most registries are kept twice, as a list
 * for iteration and a dictionary keyed by tile position for lookup, and the Add/Remove/Move
 * methods keep both in step while updating tile flags, reparenting game objects under one level
 * hierarchy and messaging the actor on the affected tile. Turn order is an index into the actor
 * list that AdvanceActor steps forward. RefreshVisibility uses dirty flags to decide whether to
 * recompute the field of view, and remembers the last FOV for later placements. Snapshot captures
 * discovered tiles, actors, piles, door states and effects, and Restore applies one to a level
 * already built with the same map, stairs and doors.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using System;

/*
    Represents a single level of the game world. A new level can be generated with LevelGenerator,
    or loaded from a map stored in savefile (or looked up in a level cache in the  World script).
*/

public class Level {

  public List<TileCell> rooms;                  // List of areas generate during level generation to construct final shape of dungeon
  public List<TileCell> hallways;               // List of hallways connecting rooms
  public TileMetaInfo[,] mapLayer;              // 2D layout representing the levels ground shape
  public Transform masterTransform;             // Top level transform object of all the level's game objects.
  public int width;
  /// <summary>
  /// height is the row count and width the column count of mapLayer, which is indexed as
  /// mapLayer[y, x].
  /// </summary>
  public int height;                            // Size of the level; equal to mapLayer dimensions.
  public int levelSeed;                         // Randomizer seed that was used during level generation
  public List<Stairs> stairsList;               // List of stairs that lead to or from a level
  /// <summary>
  /// Keyed by the position given to AddLift. Dictionary.Add throws on a second stairs at the same
  /// position.
  /// </summary>
  public Dictionary<Vector3, Stairs> stairsByTile;
  public LevelTickEvent tickEvent;               // Event that is called at the end of player's turn (could be useful for level effects?)

  // Handling Actors
  private List<Actor> actors;                     // List of all the active actors (player and monsters)
  /// <summary>
  /// Maps a tile position to the actor standing there and is kept in step with actors by AddActor,
  /// MoveActor, SwitchActors and RemoveActor. Lookups need an exactly equal Vector3, so positions
  /// must match the ones stored.
  /// </summary>
  private Dictionary<Vector3, Actor> actorsByTile;
  private List<Pile> items;                       // List of all the items dropped on the ground (all piles of items)
  /// <summary>
  /// Every pile in items is also stored here under its tile. A pile that becomes empty is removed
  /// from both collections.
  /// </summary>
  private Dictionary<Vector3, Pile> itemsByTile;

  // Handling Effects
  private List<EffectPile> effects; // Cloud of gas, fire etc.
  /// <summary>
  /// Same pairing as items and itemsByTile: one EffectPile per tile, dropped from both collections
  /// once its last effect is removed.
  /// </summary>
  private Dictionary<Vector3, EffectPile> effectsByTile;

  private List<DecorPile> decor; // Decor which blocks moving and shooting
  /// <summary>
  /// One DecorPile per tile, removed from both collections when its last decor item is removed.
  /// </summary>
  public Dictionary<Vector3, DecorPile> decorByTile;

  // Doors
  private List<Door> doors;
  /// <summary>
  /// Filled by AddDoor with Dictionary.Add, so a second door at the same position throws.
  /// </summary>
  public Dictionary<Vector3, Door> doorsByTile;

  private int currentActorIndex = 0;            // Actor index to remember whose turn it is (update style by call of AdvanceActor())
  private bool isVisibilityDirty = true;         // If true, level will update visibility status on each tile by calling RefreshVisiblity(), also sets on new level creation so the vilibity is correct at the start
  /// <summary>
  /// Set by DirtyUnitVisibility so RefreshVisibility can update only actor visibility, without
  /// recalculating the FOV.
  /// </summary>
  private bool isUnitVisibilityDirty = false;

  public Transform boardHolder;                 // Transform object that contains every game tile and unit that can be on a level
  private Transform monstrum;                   // Monstrum will hold all npcs
  private Transform itemHolder;                 // Item Holder will contain all the items that aren't in anyone's inventory (All Items Dropped or Spawned/Generated In the Level)
  private Transform effectHolder;                 // Effect Holder will contain all the effects placed in the level
  private Transform decorHolder;

  private int levelIndex;                       // What index does the level have in the world (index 0 is the first level, last is the last! NOT the dungeon level at surface)
  /// <summary>
  /// FOV from the latest RefreshVisibility call. AddEffect and IsPlayerVisible read it. Until the
  /// first refresh it is null, so new effects keep their own visibility and IsPlayerVisible returns
  /// false.
  /// </summary>
  private FOV lastUsedFov = null;

  // Blueprint names that were used to generate the level
  public List<string> blueprintsNames;

  public AnimationHelper animationHelper;

  /// <summary>
  /// Builds the level hierarchy: a "Level&lt;index&gt;" root tagged "Level" with an
  /// AnimationHelper, the given boardHolder, and new child holders for actors, items, effects and
  /// decor. It also creates empty registries. levelSeed and blueprintsNames are not set here.
  /// </summary>
  public Level(int index, Transform boardHolder, TileMetaInfo[,] mapLayer, List<TileCell> rooms, List<TileCell> hallways) {
    this.levelIndex = index;
    masterTransform = new GameObject("Level" + levelIndex).transform;
    masterTransform.gameObject.tag = "Level";
    animationHelper = masterTransform.gameObject.AddComponent<AnimationHelper>();

    this.boardHolder = boardHolder;
    this.boardHolder.SetParent(masterTransform);
    monstrum = new GameObject("Monstrum").transform;
    monstrum.SetParent(masterTransform);
    itemHolder = new GameObject("Items").transform;
    itemHolder.SetParent(masterTransform);
    effectHolder = new GameObject("Effects").transform;
    effectHolder.SetParent(masterTransform);
    decorHolder = new GameObject("Decor").transform;
    decorHolder.SetParent(masterTransform);

    this.mapLayer = mapLayer;
    this.rooms = rooms;
    this.hallways = hallways;

    // Dimension 0 is the row count (y) and dimension 1 the column count (x).
    this.height = mapLayer.GetLength(0);
    this.width = mapLayer.GetLength(1);

    // Actors
    actorsByTile = new Dictionary<Vector3, Actor>();
    actors = new List<Actor>();
    currentActorIndex = 0;

    // Items
    items = new List<Pile>();
    itemsByTile = new Dictionary<Vector3, Pile>();

    isVisibilityDirty = true;

    stairsList = new List<Stairs>();

    // Effects
    effects = new List<EffectPile>();
    effectsByTile = new Dictionary<Vector3, EffectPile>();

    decor = new List<DecorPile>();
    decorByTile = new Dictionary<Vector3, DecorPile>();

    stairsByTile = new Dictionary<Vector3, Stairs>();

    doors = new List<Door>();
    doorsByTile = new Dictionary<Vector3, Door>();

    tickEvent = new LevelTickEvent();
  }

  /// <summary>
  /// Serializable copy of a level's changeable state. The map itself is not stored; it is expected
  /// to be rebuilt from the seed and blueprint names before Restore is called.
  /// </summary>
  [Serializable]
  public class Snapshot {
    public int levelSeed;
    public int levelIndex;

    public int currentActorIndex;                 // Players index

    public bool[] discoveredTiles;

    public List<Actor.Snapshot> actorSnapshots;
    public List<Pile.Snapshot> pileSnapshots;
    public List<EffectPile.Snapshot> effectSnapshots;

    public bool[] doorStates;

    // Blueprint names the level was generated with
    public List<string> blueprintsNames;

    /// <summary>
    /// Collects the state by walking the level's lists, so the order of actorSnapshots,
    /// pileSnapshots and doorStates follows the order of those lists.
    /// </summary>
    public Snapshot(Level level) {
      levelSeed = level.levelSeed;
      levelIndex = level.levelIndex;

      currentActorIndex = level.currentActorIndex;

      int levelHeight = level.height;
      int levelWidth = level.width;
      discoveredTiles = new bool[levelHeight * levelWidth];

      for (int y = 0; y < levelHeight; ++y) {
        for (int x = 0; x < levelWidth; ++x) {
          // Flattened row by row: with width 40, tile x=3, y=2 lands at 2*40+3 = 83. Null tiles
          // are stored as false.
          discoveredTiles[y * levelWidth + x] = level.mapLayer[y, x] == null ? false : level.mapLayer[y, x].discovered;
        }
      }

      actorSnapshots = new List<Actor.Snapshot>();
      foreach (Actor a in level.actors) {
        actorSnapshots.Add(a.TakeSnapshot());
      }

      pileSnapshots = new List<Pile.Snapshot>();
      foreach(Pile pile in level.items) {
        pileSnapshots.Add(pile.TakeSnapshot());
      }

      // Door states are stored by list position only. Restore matches them back by the same
      // position, so doors must be added in the same order on reload.
      doorStates = new bool[level.doors.Count];
      int index = 0;
      foreach(Door d in level.doors) {
        doorStates[index] = d.isOpened;
        ++index;
      }

      effectSnapshots = new List<EffectPile.Snapshot>();
      foreach(EffectPile e in level.effects) {
        EffectPile.Snapshot snap = e.TakeSnapshot();
        // Piles with no effects left are not saved.
        if (snap.effectSnapshots.Length > 0) { 
          effectSnapshots.Add(snap);
        }
      }

      // Assigns the level's list reference, so the snapshot and the level share one list.
      blueprintsNames = level.blueprintsNames;
    }
  };

  /// <summary>
  /// Expects mapLayer, stairsList and doors to be rebuilt already with the same size and door order
  /// as when the snapshot was taken, because width and the flattened index come from this level and
  /// doorStates is read by position. Items, actors and effects are created from the snapshot.
  /// </summary>
  public void Restore(Game game, Snapshot snapshot) {

    currentActorIndex = snapshot.currentActorIndex;

    bool discovered = false;
    for (int y = 0; y < height; ++y) {
      for (int x = 0; x < width; ++x) {
        discovered = snapshot.discoveredTiles[y * width + x];
        if (discovered && mapLayer[y, x] != null) {
            mapLayer[y, x].SetDiscovered();
        }
      }
    }

    // Stairs and doors carry their own tileMetaInfo, so their discovered state is read from the
    // same flattened index at their truncated transform position.
    foreach(Stairs lift in stairsList) {
      int x = (int)lift.transform.position.x;
      int y = (int)lift.transform.position.y;
      discovered = snapshot.discoveredTiles[y * width + x];
      if (discovered) {
        lift.tileMetaInfo.SetDiscovered();
      }
    }

    int doorIndex = 0;
    foreach(Door door in doors) {
      int x = (int)door.transform.position.x;
      int y = (int)door.transform.position.y;
      discovered = snapshot.discoveredTiles[y * width + x];
      if (discovered) {
        door.tileMetaInfo.SetDiscovered();
      }

      // Only opened doors are changed. The tile flags are set back to passable and see-through,
      // undoing what AddDoor set, and closed doors keep AddDoor's blocking flags.
      if (snapshot.doorStates[doorIndex++]) {
        door.isOpened = true;
        door.GetComponent<SpriteRenderer>().sprite = door.openedState;
        TileMetaInfo tileMetaInfo = mapLayer[y, x];
        tileMetaInfo.transparent = true;
        tileMetaInfo.traversable = true;
        tileMetaInfo.canShootThrough = true;
      }
    }

    // Items
    foreach (Pile.Snapshot pileSnapshot in snapshot.pileSnapshots) {
      Pile pile = new Pile(pileSnapshot, this);
      items.Add(pile);
      // Each restored pile is registered under its own x, y, as AddItem would do.
      itemsByTile[new Vector3(pile.x, pile.y)] = pile;

      var pileItems = pile.GetItems();
      foreach(Item i in pileItems) {
        i.transform.SetParent(itemHolder, false);
      }
    }

    // Actors
    foreach (Actor.Snapshot snap in snapshot.actorSnapshots) {
      // The first pass creates and places every actor. The second pass restores their state, so
      // all actors from the snapshot already exist before any Restore call runs.
      var actor = YokaiIndex.MakeYokai(snap.yokaiIndex);
      actor.actorIndex = snap.actorIndex;
      actor.InitOnLevel(game, this, new Vector3(snap.x, snap.y));
    }
    // Snapshots are matched to live actors by actorIndex. A snapshot with no matching actor in
    // actors is skipped.
    foreach (Actor.Snapshot snap in snapshot.actorSnapshots) {
      foreach (Actor a in actors) {
        if (snap.actorIndex == a.actorIndex) {
          a.Restore(game, snap);
          break;
        }
      }
    }

    // Effects
    foreach (EffectPile.Snapshot e in snapshot.effectSnapshots) {
      EffectPile effect = new EffectPile(e, this);
      var pos = new Vector3(effect.x, effect.y);
      EffectPile loadedEffectPile = null;
      // A pile may already exist on this tile, so the loaded effects are merged into it. The
      // freshly built pile is then not registered, but its effects are still reparented below.
      if (effectsByTile.TryGetValue(pos, out loadedEffectPile)) {
        foreach(Effect eff in effect.GetEffects()) {
          loadedEffectPile.AddEffect(eff);
        }
      } else {
        effects.Add(effect);
        effectsByTile[pos] = effect;
      }

      foreach (Effect snapEffect in effect.GetEffects()) {
        snapEffect.transform.SetParent(effectHolder, false);
      }
    }

    if (decor == null) {
      decor = new List<DecorPile>();
    }
  }

  public void AddDecor(Decor decorItem) {
    AddDecor(decorItem, true);
  }

  /// <summary>
  /// Uses the decor's current transform position as the tile.
  /// </summary>
  public void AddDecor(Decor decorItem, bool addToDecorTransform) {
    AddDecor(decorItem, decorItem.transform.position, addToDecorTransform);
  }

  /// <summary>
  /// Decor on a tile is stacked into one DecorPile. Blocking decor marks the tile as untraversable
  /// or unshootable; RemoveDecor sets those flags back to true once no decor left there blocks.
  /// </summary>
  public void AddDecor(Decor decorItem, Vector3 pos, bool addToDecorTransform) {
    // Add to decorbytiles
    DecorPile loadedDecorPile = null;
    if (decorByTile.TryGetValue(pos, out loadedDecorPile)) {
      loadedDecorPile.Add(decorItem);
    } else {
      loadedDecorPile = new DecorPile(pos);
      loadedDecorPile.Add(decorItem);

      decor.Add(loadedDecorPile);
      decorByTile[pos] = loadedDecorPile;
    }

    if (addToDecorTransform) { 
      decorItem.transform.SetParent(decorHolder);
    }

    // Only blocking decor changes the tile. Non-blocking decor never sets a flag to true, so
    // adding decor cannot make a tile passable.
    if (!decorItem.traversable) {
      mapLayer[(int)pos.y, (int)pos.x].traversable = false;
    }

    if (!decorItem.canShootThrough) {
      mapLayer[(int)pos.y, (int)pos.x].canShootThrough = false;
    }
  }

  /// <summary>
  /// Passes false, so the decor's parent is left unchanged by the move.
  /// </summary>
  public void MoveDecor(Decor decor, Vector3 from, Vector3 to) {
    RemoveDecor(decor, from);
    AddDecor(decor, to, false);
  }

  public void RemoveDecor(Decor decorItem, Vector3 position) { 
    DecorPile loadedDecorPile = null;
    decorByTile.TryGetValue(position, out loadedDecorPile);

    // With no pile at that position the call only logs, and tile flags and collections stay as
    // they were.
    if (loadedDecorPile == null) {
      Debug.Log("failed to remove decor " + decorItem.name);
      return;
    }

    loadedDecorPile.Remove(decorItem);

    // Resets the flag to true unless other decor still on the tile blocks it.
    if (!decorItem.traversable) {
      // TrueForAll is true on an empty list, so removing the last blocking decor sets the flag to
      // true. Example: a wall and a crate both non-traversable; removing the crate leaves the
      // wall, so traversable stays false.
      mapLayer[(int)position.y, (int)position.x].traversable = loadedDecorPile.Decor().TrueForAll(d => d.traversable);
    }
    
    if (!decorItem.canShootThrough) {
      mapLayer[(int)position.y, (int)position.x].canShootThrough = loadedDecorPile.Decor().TrueForAll(d => d.canShootThrough);
    }

    // Remove empty array
    if (loadedDecorPile.Decor().Count == 0) {
      decor.Remove(loadedDecorPile);
      decorByTile.Remove(position);
    }
  }

  public void RemoveDecor(Decor decorItem) {
    RemoveDecor(decorItem, decorItem.transform.position);
  }

  public DecorPile DecorAt(Vector3 pos) {
    DecorPile decor =  null;
    decorByTile.TryGetValue(pos, out decor);
    return decor;
  }

  /// <summary>
  /// Only registers the stairs. Tile flags and the stairs' parent are not changed.
  /// </summary>
  public void AddLift(Stairs lift, Vector3 position) {
    // Remember the lift
    stairsList.Add(lift);

    stairsByTile.Add(position, lift);
  }

  /// <summary>
  /// A new door starts closed: the tile blocks movement, sight and shots and is marked as a door.
  /// Restore later reopens it from the snapshot.
  /// </summary>
  public void AddDoor(Door door, Vector3 doorPosition) {
    doors.Add(door);
    doorsByTile.Add(doorPosition, door);
    door.transform.SetParent(boardHolder);

    TileMetaInfo tileMetaInfo = mapLayer[(int)doorPosition.y, (int)doorPosition.x];
    tileMetaInfo.traversable = false;
    tileMetaInfo.transparent = false;
    tileMetaInfo.canShootThrough = false;
    tileMetaInfo.door = true;
  }
  
  /// <summary>
  /// The effect's current transform position is the tile key. A new pile is created only if none
  /// exists there.
  /// </summary>
  public void AddEffect(Effect effect) {
    var originalEffectPos = effect.transform.position;
    EffectPile loadedEffectPile = null;
    if (effectsByTile.TryGetValue(originalEffectPos, out loadedEffectPile)) {
      loadedEffectPile.AddEffect(effect);
    } else {
      loadedEffectPile = new EffectPile(originalEffectPos);
      loadedEffectPile.AddEffect(effect);
      // Register the effect
      effects.Add(loadedEffectPile);
      effectsByTile[originalEffectPos] = loadedEffectPile;
    }

    if (lastUsedFov != null) {
      // Shows or hides the pile using the last FOV, so an effect spawned between refreshes matches
      // what the player currently sees.
      loadedEffectPile.SetVisible(lastUsedFov.fovMap[loadedEffectPile.y, loadedEffectPile.x] == lastUsedFov.id);
    }
    effect.transform.SetParent(effectHolder, false);
    // A harmful effect changes which tiles are worth avoiding, so actors that can see the tile are
    // told to recompute paths.
    if (effect.harmful) {
      RegeneratePathsAroundPoint(originalEffectPos);
    }
  }

  /// <summary>
  /// True only when the last FOV marked this tile with its id. Before any RefreshVisibility call it
  /// returns false.
  /// </summary>
  public bool IsPlayerVisible(Vector3 position) {
    if (lastUsedFov != null) {
      return lastUsedFov.fovMap[(int)position.y, (int)position.x] == lastUsedFov.id;
    }
    return false;
  }

  /// <summary>
  /// Searches every pile by content, because the effect may have moved since it was added. The
  /// empty pile is removed by its own tile.
  /// </summary>
  public void RemoveEffect(Effect effect) {
    EffectPile loadedEffectPile = null;
    foreach(EffectPile e in effects) {
      if (e.Contains(effect)) {
        loadedEffectPile = e;
        break;
      }
    }

    if (loadedEffectPile == null)
      return;

    loadedEffectPile.RemoveEffect(effect);
    
    // Remove empty array
    if (loadedEffectPile.EffectCount() == 0) {
      effects.Remove(loadedEffectPile);
      effectsByTile.Remove(new Vector3(loadedEffectPile.x, loadedEffectPile.y, 0));
    }

    // Path regeneration uses the effect's current position, not the pile's tile.
    if (effect.harmful) {
      RegeneratePathsAroundPoint(effect.transform.position);
    }
  }

  /// <summary>
  /// Runs the effects of the pile under the actor's exact position. It does nothing for a null
  /// actor or an empty tile.
  /// </summary>
  public void ApplyEffects(Actor actor) {
    if (actor == null)
      return;

    EffectPile loadedEffectPile = null;
    if (effectsByTile.TryGetValue(actor.transform.position, out loadedEffectPile)) {
      loadedEffectPile.OnEffect(actor);
    }
  }

  /// <summary>
  /// Same lookup as the other overload, with excludedEffect passed through to OnEffect. This
  /// overload has no null check, so actor must be non-null.
  /// </summary>
  public void ApplyEffects(Actor actor, int excludedEffect) {
    EffectPile loadedEffectPile = null;
    if (effectsByTile.TryGetValue(actor.transform.position, out loadedEffectPile)) {
      loadedEffectPile.OnEffect(actor, excludedEffect);
    }
  }

  public EffectPile EffectsAt(Vector3 pos) {
    EffectPile loadedEffectPile = null;
    effectsByTile.TryGetValue(pos, out loadedEffectPile);
    return loadedEffectPile;
  }

  /// <summary>
  /// False when no effect pile is on the tile.
  /// </summary>
  public bool IsHarmful(Vector3 position) {
    EffectPile loadedEffectPile = null;
    if (effectsByTile.TryGetValue(position, out loadedEffectPile)) {
      return loadedEffectPile.IsHarmful();
    }
    return false;
  }

  /// <summary>
  /// Returns the live list, not a copy, so callers changing it change the level.
  /// </summary>
  public List<Pile> GetItems() {
    return items;
  }

  /// <summary>
  /// Places the item on the pile at its current position, creating the pile if needed.
  /// </summary>
  public void AddItem(Item item) {
    var originalItemPos = item.transform.position;
    Pile loadedPile = null;
    if (!itemsByTile.TryGetValue(originalItemPos, out loadedPile)) {
      loadedPile = new Pile(originalItemPos);
      items.Add(loadedPile);
      itemsByTile[originalItemPos] = loadedPile;
    }

    // The pile returns the slot number, used as the sprite's sortingOrder so later items draw on
    // top.
    int order = loadedPile.AddItem(item);
    
    // Set proper transform and sorting layer
    item.transform.SetParent(itemHolder, false);
    item.GetComponent<SpriteRenderer>().sortingOrder = order;

    Actor loadedActor = null;
    // A living actor on the tile is told its ground items changed. Dead actors are not messaged.
    if (actorsByTile.TryGetValue(originalItemPos, out loadedActor) && !loadedActor.status.isDead) {
      loadedActor.SendMessage("OnItemsChanged", SendMessageOptions.DontRequireReceiver);
    }

    // Items with a Ticker receive the level's end-of-turn event until they are removed.
    Ticker loadedTicker = item.GetComponent<Ticker>();
    if (loadedTicker != null) {
      tickEvent.AddListener(loadedTicker.ProcessTurnLevel);
    }
  }

  /// <summary>
  /// Swaps an item in place: newItem takes oldItem's pile slot, sorting order and sprite
  /// visibility, and the actor on the tile is notified.
  /// </summary>
  public void ReplaceItem(Item newItem, Item oldItem) {
    // The indexer throws KeyNotFoundException if no pile is at oldItem's position.
    Pile loadedPile = itemsByTile[oldItem.transform.position];
    loadedPile.RemoveItem(oldItem);
    int order = oldItem.GetComponent<SpriteRenderer>().sortingOrder;
    loadedPile.AddItem(newItem, order);

    newItem.spriteRenderer.enabled = oldItem.spriteRenderer.enabled;
    newItem.transform.SetParent(itemHolder, false);
    newItem.GetComponent<SpriteRenderer>().sortingOrder = order;

    Actor loadedActor = null;
    if (actorsByTile.TryGetValue(oldItem.transform.position, out loadedActor) && !loadedActor.status.isDead) {
      loadedActor.SendMessage("OnItemsChanged", SendMessageOptions.DontRequireReceiver);
    }

    // Only oldItem's Ticker is unsubscribed here. A Ticker on newItem is not subscribed by this
    // method.
    Ticker loadedTicker = oldItem.GetComponent<Ticker>();
    if (loadedTicker != null) {
      tickEvent.RemoveListener(loadedTicker.ProcessTurnLevel);
    }
  }

  public void AddBunchOfItems(List<Item> bunch, Vector3 position) {
    Pile loadedPile = null;
    // && binds tighter than ||, so the bunch is spread out when it is larger than a pile, or when
    // the existing pile lacks room. Example: if SIZE were 10 with 8 items on the tile, a bunch of
    // 3 needs 3 > 2 slots and is spread.
    if (bunch.Count > Pile.SIZE || itemsByTile.TryGetValue(position, out loadedPile) && (bunch.Count > (Pile.SIZE - loadedPile.ItemCount()))) {
      // Candidate tiles exclude closed doors and full piles. Other tiles are accepted by this
      // check.
      List<Vector3> availableSpace = PathFinder.FindSpace(this, position, delegate (Vector3 location) {
        Door loadedDoor = null;
        if (doorsByTile.TryGetValue(location, out loadedDoor)) {
          return loadedDoor.isOpened;
        }

        Pile pile;
        if (itemsByTile.TryGetValue(location, out pile)) {
          return !pile.IsFull();
        }

        return true;
      });

      foreach (Vector3 space in availableSpace) {
        // AddItems places up to the tile's free room from the front of bunch and returns the
        // count, which is then cut from bunch. Items left when the spaces run out stay in bunch.
        bunch.RemoveRange(0, AddItems(bunch, space));
        if (bunch.Count == 0)
          break;
      }
    } else {
      // Everything fits on one pile here, so each item is moved to the tile and placed with
      // AddItem.
      foreach (Item item in bunch) {
        item.gameObject.layer = 0;
        item.transform.position = position;
        AddItem(item);
      }
    }
  }

  /// <summary>
  /// Places as many items from the front of bunch as the tile has room for, and returns that count
  /// without removing them from bunch. Example: with SIZE 10, 7 already on the tile and 5 offered,
  /// 3 are added and 3 is returned. Items with a Ticker start getting level turn events, as in
  /// AddItem.
  /// </summary>
  public int AddItems(List<Item> bunch, Vector3 position) {
    int maxItems = Pile.SIZE;
    Pile loadedPile = null;
    if (itemsByTile.TryGetValue(position, out loadedPile)) {
      maxItems -= loadedPile.ItemCount();
    } else {
      loadedPile = new Pile(position);
      items.Add(loadedPile);
      itemsByTile[position] = loadedPile;
    }

    // Example: 3 free slots and 5 offered items gives 3. With 0 free slots nothing is added and 0
    // is returned.
    maxItems = Mathf.Min(maxItems, bunch.Count);
    for (int i = 0; i < maxItems; ++i) {
      Item item = bunch[i];
      loadedPile.AddItem(item);
      item.gameObject.layer = 0;
      item.transform.position = position;
      item.transform.SetParent(itemHolder, false);

      Ticker loadedTicker = item.GetComponent<Ticker>();
      if (loadedTicker != null) {
        tickEvent.AddListener(loadedTicker.ProcessTurnLevel);
      }
    }

    // The actor on the tile is messaged once per call, and only if at least one item was placed.
    if (maxItems > 0) {
      Actor loadedActor = null;
      if (actorsByTile.TryGetValue(position, out loadedActor) && !loadedActor.status.isDead) {
        loadedActor.SendMessage("OnItemsChanged", SendMessageOptions.DontRequireReceiver);
      }
    }

    return maxItems;
  }

  /// <summary>
  /// Finds the pile by content and returns that pile's tile. When no pile holds the item, nothing
  /// changes and Vector3.zero is returned.
  /// </summary>
  public Vector3 RemoveItem(Item item) {
    Pile loadedPile = null;
    foreach(Pile pile in items) {
      if (pile.Contains(item)) {
        loadedPile = pile;
        break;
      }
    }

    if (loadedPile == null) {
      return Vector3.zero;
    }

    loadedPile.RemoveItem(item);

    // Remove empty array
    if (loadedPile.ItemCount() == 0) {
      items.Remove(loadedPile);
      // The empty pile is removed under the item's current position, so the item must still sit on
      // its pile's tile when this is called.
      itemsByTile.Remove(item.transform.position);
    }

    Actor loadedActor = null;
    if (actorsByTile.TryGetValue(item.transform.position, out loadedActor) && !loadedActor.status.isDead) {
      loadedActor.SendMessage("OnItemsChanged", SendMessageOptions.DontRequireReceiver);
    }
    
    Ticker loadedTicker = item.GetComponent<Ticker>();
    if (loadedTicker != null) {
      tickEvent.RemoveListener(loadedTicker.ProcessTurnLevel);
    }

    return new Vector3(loadedPile.x, loadedPile.y, 0f);
  }

  /// <summary>
  /// Parents the actor under the actor holder and appends it to the turn order. Its list position
  /// is its place in the turn sequence.
  /// </summary>
  public void AddActor(Actor actor) {
    // Actors are children of monstrum (which is on same level with world!)
    actor.transform.SetParent(monstrum);

    // Register actor
    actors.Add(actor);

    Vector3 pos = actor.transform.position;
    // If the tile is already taken, the actor is moved to the first free spot PathFinder returns.
    // It is told to regenerate paths, and OnPositionChanged receives the original position.
    if (actorsByTile.ContainsKey(pos)) {
      var positions = PathFinder.FindUnoccupiedSpace(this, actor, pos);
      var newPos = positions[0];

      actor.transform.position = newPos;
      actor.SendMessage("RegeneratePaths", newPos, SendMessageOptions.DontRequireReceiver);
      actor.SendMessage("OnPositionChanged", pos);

      actorsByTile[newPos] = actor;
      return;
    } else {
      actorsByTile[pos] = actor;
    }
  }

  public bool HasActor(Actor actor) {
    return actors.Contains(actor);
  }

  /// <summary>
  /// Moves the actor to a new place in the turn order. currentActorIndex is not adjusted, so it may
  /// now point at a different actor.
  /// </summary>
  public void ChangeActorIndex(Actor actor, int newIndex) {
    actors.Remove(actor);
    actors.Insert(newIndex, actor);
  }

  /// <summary>
  /// Throws if actors is empty.
  /// </summary>
  public Actor GetCurrentActor() {
    return actors[currentActorIndex];
  }

  public List<Actor> GetActors() {
    return actors;
  }

  public Actor GetActorByIndex(int actorIndex) {
    foreach(Actor a in actors) {
      if (a.actorIndex == actorIndex) {
        return a;
      }
    }

    return null;
  }

  /// <summary>
  /// Wraps around: with 3 actors, index 2 becomes 0. With no actors the index is left as is.
  /// </summary>
  public void AdvanceActor() {
    if (actors.Count > 0) {
      currentActorIndex = (currentActorIndex + 1) % actors.Count;
    }
  }

  /// <summary>
  /// Does nothing if no actor is registered at from. Any entry already at to is overwritten.
  /// </summary>
  public void MoveActor(Vector3 from, Vector3 to, bool regeneratePaths) {
    if (actorsByTile.ContainsKey(from)) {
      Actor a = actorsByTile[from];
      a.transform.position = to;
      actorsByTile.Remove(from);
      actorsByTile[to] = a;

      if (regeneratePaths) {
        a.SendMessage("RegeneratePaths", to, SendMessageOptions.DontRequireReceiver);
      }
    }
  }

  /// <summary>
  /// Exchanges the positions of two actors, clearing both keys before writing them back so neither
  /// entry is lost, and has each regenerate paths from its new tile.
  /// </summary>
  public void SwitchActors(Actor a, Actor b) {
    Vector3 pos = a.transform.position;
    Vector3 pos2 = b.transform.position;
    a.transform.position = pos2;
    b.transform.position = pos;
    actorsByTile.Remove(pos);
    actorsByTile.Remove(pos2);
    actorsByTile[pos] = b;
    actorsByTile[pos2] = a;

    a.SendMessage("RegeneratePaths", pos2, SendMessageOptions.DontRequireReceiver);
    b.SendMessage("RegeneratePaths", pos, SendMessageOptions.DontRequireReceiver);
  }

  /// <summary>
  /// Returns the removed actor's former list index, or -1 if it was not in the list.
  /// </summary>
  public int RemoveActor(Actor actor) {
    int index = actors.IndexOf(actor);

    if (index < 0) {
      Debug.Log("removing actor " + actor + " bugged out");
      return -1;
    }

    actors.RemoveAt(index);
    // Keeps the turn pointer on the same actor, or on the one before the removed current actor, so
    // the next AdvanceActor reaches the actor that followed. Example: actors A,B,C,D with current
    // 2 (C); removing C gives current 1 (B), and the next advance reaches D. When the index is 0
    // it stays 0.
    if (currentActorIndex > 0 && currentActorIndex >= index) {
      currentActorIndex--;
    }

    actorsByTile.Remove(actor.transform.position);
    return index;
  }

  /// <summary>
  /// Removes the first actor with the given actorIndex. If none matches, the null reaches
  /// RemoveActor, which logs and returns -1 without changes.
  /// </summary>
  public void RemoveDuplicateActor(int actorIndex) {
    Actor actor = null;
    foreach(Actor a in actors) {
      if (a.actorIndex == actorIndex) {
        actor = a;
        break;
      }
    }

    if (actor == null) {
      Debug.Log("RemoveActor: actor is null for actor index" + actorIndex);
    }

    RemoveActor(actor);
  }

  public Actor ActorAt(Vector3 pos) {
    if (actorsByTile.ContainsKey(pos)) {
      return actorsByTile[pos];
    }

    return null;
  }

  public Pile ItemsAt(Vector3 pos) {
    Pile loadedPile = null;
    itemsByTile.TryGetValue(pos, out loadedPile);
    return loadedPile;
  }

  public void DirtyVisibility() {
    isVisibilityDirty = true;
  }

  public bool IsDirty() {
    return isVisibilityDirty;
  }

  public void DirtyUnitVisibility() {
    isUnitVisibilityDirty = true;
  }

  /// <summary>
  /// Tells every actor whose FOV covers pos to recompute its paths.
  /// </summary>
  public void RegeneratePathsAroundPoint(Vector3 pos) {
    foreach(Actor a in actors) {
      // Do not send RegeneratePaths to Actor on top of the effect. Who is on the same spot as the effect already passed the check. 
      if (a.transform.position != pos && a.fov.InFov(pos)) {
        a.SendMessage("RegeneratePaths", pos, SendMessageOptions.DontRequireReceiver);
      }
    }
  }

  /*
  This is called from Game each turn Can be dirtied by Player if he leaves
  his current Level or gets power
  */
  public void RefreshVisibility(FOV fov) {
    // A full refresh recalculates the FOV and updates tiles, stairs, doors, piles and actors. A
    // unit-only refresh updates actor visibility against the existing fovMap. Both flags are
    // cleared by a full refresh.
    if (isVisibilityDirty) {
      isVisibilityDirty = false;
      isUnitVisibilityDirty = false;
      ShowLayers(fov);
      ShowTheRest(fov);
    } else if (isUnitVisibilityDirty) {
      isUnitVisibilityDirty = false;
      ShowTheRest(fov);
    }

    // Stored even when nothing was dirty, so AddEffect and IsPlayerVisible use the FOV passed most
    // recently.
    lastUsedFov = fov;
  }

  /// <summary>
  /// Each row of positions is an {x, y} pair. Rows outside the map or on null tiles are dropped.
  /// Example: on a 10x10 map, {{-1,0},{2,3}} gives only (2,3,0) if that tile exists.
  /// </summary>
  public List<Vector3> ValidPositions(int[,] positions) {
    List<Vector3> coords = new List<Vector3>();
    int count = positions.GetLength(0);
    for (int i = 0; i < count; i++) {
      int x = positions[i, 0];
      int y = positions[i, 1];
      if (x >= 0 && x < width && y >= 0 && y < height && mapLayer[y, x] != null) {
        coords.Add(new Vector3(x, y));
      }
    }

    return coords;
  }

  /// <summary>
  /// Gathers every transform on a tile in this order: ground tile, actor, items, effects, stairs,
  /// decor. The ground tile at position must be non-null.
  /// </summary>
  public List<Transform> AllTransformsAt(Vector3 position) {
    List<Transform> list = new List<Transform>();
    list.Add(mapLayer[(int)position.y, (int)position.x].transform);
    Actor actor = ActorAt(position);
    if (actor != null) {
      list.Add(actor.transform);
    }

    Pile pile = ItemsAt(position);
    if (pile != null) {
      foreach (Item item in pile.GetItems()) {
        list.Add(item.transform);
      }
    }

    EffectPile effects = EffectsAt(position);
    if (effects != null) {
      foreach(Effect e in effects.GetEffects()) {
        list.Add(e.transform);
      }
    }

    Stairs stairs = null;
    if (stairsByTile.TryGetValue(position, out stairs)) {
      list.Add(stairs.transform);
    }

    DecorPile decor = null;
    if (decorByTile.TryGetValue(position, out decor)) {
      foreach (Decor d in decor.Decor()) {
        list.Add(d.transform);
      }
    }

    return list;
  }

  /// <summary>
  /// Recalculates the FOV over mapLayer. A tile counts as visible only when its fovMap entry equals
  /// fov.id.
  /// </summary>
  public void ShowLayers(FOV fov) {
    fov.Calculate(mapLayer);
    int x = (int)fov.transform.position.x;
    int y = (int)fov.transform.position.y;
    int id = fov.id;
    int height = mapLayer.GetLength(0);
    int width = mapLayer.GetLength(1);
    // Only a square reaching twice the FOV size from the viewer is updated. Example: size 5 covers
    // x and y offsets -10..10, a 21x21 area, and tiles outside keep their previous visible state.
    int size = fov.size * 2;  

    for (int x1 = -size; x1 <= size; x1++) {
      for (int y1 = -size; y1 <= size; ++y1) {
        int mapX = x1 + x;
        int mapY = y1 + y;
        if (mapX >= 0 && mapX < width && mapY >= 0 && mapY < height && mapLayer[mapY, mapX] != null) {
          mapLayer[mapY, mapX].SetVisible(fov.fovMap[mapY, mapX] == id);
        }
      }
    }

    // Stairs, doors and every pile are checked against the whole fovMap, not just the square
    // above.
    foreach(Stairs lift in stairsList) {
      lift.tileMetaInfo.SetMinimapVisibility(Visibility.stairscience);
      lift.tileMetaInfo.SetVisible(fov.fovMap[(int)lift.tileMetaInfo.transform.position.y, (int)lift.tileMetaInfo.transform.position.x] == id);
    }

    foreach(Door door in doors) {
      door.tileMetaInfo.SetVisible(fov.fovMap[(int)door.tileMetaInfo.transform.position.y, (int)door.tileMetaInfo.transform.position.x] == id);
    }

    Pile pile;
    for (int j = 0; j < items.Count; j++) {
      pile = items[j];
      pile.SetVisible(fov.fovMap[pile.y, pile.x] == id);
    }

    for (int j = 0; j < decor.Count; j++) {
      decor[j].SetVisible(fov.fovMap[decor[j].y, decor[j].x] == id);
    }

    for (int j = 0; j < effects.Count; j++) {
      effects[j].SetVisible(fov.fovMap[effects[j].y, effects[j].x] == id);
    }
  }

  /// <summary>
  /// Updates each actor's visibility from the current fovMap. Actors outside the map bounds are
  /// skipped.
  /// </summary>
  private void ShowTheRest(FOV fov) {
    int id = fov.id;
    int height = fov.fovMap.GetLength(0);
    int width = fov.fovMap.GetLength(1);

    foreach (Actor a in actors) {
      int x = (int)a.transform.position.x;
      int y = (int)a.transform.position.y;

      if (x < 0 || x >= width || y < 0 || y >= height) {
        continue;
      }

      a.visibility.OnFovUpdate(fov.fovMap[y, x] == id);
    }
  }

  public List<EffectPile> GetEffects() {
    return effects;
  }

  /// <summary>
  /// Same as constructing a Level.Snapshot from this level.
  /// </summary>
  public Level.Snapshot TakeSnapshot() {
    return new Level.Snapshot(this);
  }
}
