using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// A hand-made room, read from a text file in Resources/Blueprints. The file starts with
/// "key value" lines, then a line "---" and the room itself, one line per row from the top and
/// one character per tile. Lines starting with ';' are comments.
///
///   name summoning_room      the name World and saves refer to it by
///   minLevel 9               the first floor index it may appear on
///   size 9 7                 width and height of the room, not counting the walls around it
///   legend S summon 14       what a character of the room stands for
///
/// In the room '.' is floor, '#' a wall and '+' a door; the LevelGenerator lays those. A legend
/// character is floor with something on it, which Fill places:
///
///   yokai INDEX [LEVEL]      that yokai, at LEVEL or else at the floor's index
///   yokai random             a yokai fit for the floor, as World picks them
///   item CODE                that item
///   item food                a random food
///   decor INDEX              decor from DecorIndex
///   effect INDEX             an effect from EffectIndex
///   summon INDEX             the summoning circle: a ScriptHook from EffectIndex that calls
///                            forth the boss when the player steps on it
///
/// Hallways come in through the room's edge, and only where the edge tile is not a wall or door,
/// so every side needs at least one such tile.
/// </summary>
public class RoomBlueprint {
	public const char FLOOR = '.';
	public const char WALL = '#';
	public const char DOOR = '+';

	public string name;
	public int width;
	public int height;
	public int minLevel;

	/// <summary>
	/// Marks "random" in a legend entry.
	/// </summary>
	private const int ANY = -1;

	private class Content {
		public string kind;
		/// <summary>
		/// Yokai, decor or effect index, or item code; ANY for a random one.
		/// </summary>
		public int index;
		/// <summary>
		/// A yokai's level; ANY for the floor's index.
		/// </summary>
		public int level = ANY;
	}

	/// <summary>
	/// The room's rows, top row first.
	/// </summary>
	private string[] rows;
	private Dictionary<char, Content> legend;

	/// <summary>
	/// Throws a FormatException naming the fault when the text is not a valid blueprint.
	/// </summary>
	public static RoomBlueprint Load(string text) {
		RoomBlueprint blueprint = new RoomBlueprint();
		blueprint.legend = new Dictionary<char, Content>();
		List<string> grid = null;

		foreach (string rawLine in text.Split('\n')) {
			string line = rawLine.Trim();
			if (line.Length == 0 || line.StartsWith(";")) {
				continue;
			}

			if (grid != null) {
				grid.Add(line);
				continue;
			}

			if (line == "---") {
				grid = new List<string>();
				continue;
			}

			string[] words = line.Split(new[] {' ', '\t'}, StringSplitOptions.RemoveEmptyEntries);
			switch (words[0]) {
				case "name":
					blueprint.name = line.Substring(words[0].Length).Trim();
					break;
				case "minLevel":
					blueprint.minLevel = int.Parse(words[1]);
					break;
				case "size":
					blueprint.width = int.Parse(words[1]);
					blueprint.height = int.Parse(words[2]);
					break;
				case "legend":
					if (words[1].Length != 1 || words[1][0] == FLOOR || words[1][0] == WALL || words[1][0] == DOOR) {
						throw new FormatException("Blueprint legend needs one character other than . # +: " + line);
					}
					blueprint.legend.Add(words[1][0], ReadContent(words, line));
					break;
				default:
					throw new FormatException("Unknown blueprint line: " + line);
			}
		}

		if (string.IsNullOrEmpty(blueprint.name) || grid == null) {
			throw new FormatException("A blueprint needs a name and a room after ---");
		}
		if (grid.Count != blueprint.height) {
			throw new FormatException("Blueprint " + blueprint.name + " has " + grid.Count + " rows, not " + blueprint.height);
		}
		foreach (string row in grid) {
			if (row.Length != blueprint.width) {
				throw new FormatException("Blueprint " + blueprint.name + " has a row that is not " + blueprint.width + " wide: " + row);
			}
			foreach (char c in row) {
				if (c != FLOOR && c != WALL && c != DOOR && !blueprint.legend.ContainsKey(c)) {
					throw new FormatException("Blueprint " + blueprint.name + " uses '" + c + "' without a legend");
				}
			}
		}

		blueprint.rows = grid.ToArray();
		return blueprint;
	}

	private static Content ReadContent(string[] words, string line) {
		Content content = new Content();
		content.kind = words[2];
		switch (content.kind) {
			case "yokai":
				content.index = words[3] == "random" ? ANY : int.Parse(words[3]);
				if (words.Length > 4) {
					content.level = int.Parse(words[4]);
				}
				break;
			case "item":
				content.index = words[3] == "food" ? ANY : int.Parse(words[3]);
				break;
			case "decor":
			case "effect":
			case "summon":
				content.index = int.Parse(words[3]);
				break;
			default:
				throw new FormatException("Unknown blueprint legend: " + line);
		}
		return content;
	}

	/// <summary>
	/// The character of the room at (x, y), counted from its bottom left tile.
	/// </summary>
	private char At(int x, int y) {
		return rows[height - 1 - y][x];
	}

	/// <summary>
	/// These take (x, y) counted from the room's bottom left tile.
	/// </summary>
	public bool IsWall(int x, int y) {
		return At(x, y) == WALL;
	}

	public bool IsDoor(int x, int y) {
		return At(x, y) == DOOR;
	}

	/// <summary>
	/// Neither wall nor door, so a hallway may come in next to it.
	/// </summary>
	public bool IsOpen(int x, int y) {
		char c = At(x, y);
		return c != WALL && c != DOOR;
	}

	/// <summary>
	/// Places the room's contents in cell. Monsters, items and effects are placed only on a new
	/// level, since a rebuilt one gets them back from its snapshot; decor and the summoning circle,
	/// which snapshots do not keep, are placed every time.
	/// </summary>
	public void Fill(Game game, Level level, Cell cell, bool newLevel, int levelIndex) {
		for (int y = 0; y < height; y++) {
			for (int x = 0; x < width; x++) {
				Content content;
				if (legend.TryGetValue(At(x, y), out content)) {
					Place(content, game, level, new Vector3(cell.left + x, cell.bottom + y, 0), newLevel, levelIndex);
				}
			}
		}
	}

	private void Place(Content content, Game game, Level level, Vector3 position, bool newLevel, int levelIndex) {
		if (content.kind == "decor") {
			level.AddDecor(DecorIndex.MakeDecor(content.index, position));
			return;
		}

		if (content.kind == "summon") {
			PlaceSummoningCircle(content.index, game, level, position);
			return;
		}

		if (!newLevel) {
			return;
		}

		switch (content.kind) {
			case "yokai":
				Actor actor;
				if (content.index == ANY) {
					// As World does, the experience yokai is never a random monster; the developer
					// scene that shows blueprints has no World to ask which one it is.
					GameObject worldObject = GameObject.Find("World");
					GameObject[] exclusions = worldObject != null ? new[] { worldObject.GetComponent<World>().exp } : new GameObject[0];
					actor = YokaiIndex.RandomYokai(levelIndex / 2, exclusions);
				} else {
					actor = YokaiIndex.MakeYokai(content.index);
				}
				actor.characterProgression.SetLevel(content.level == ANY ? levelIndex : content.level);
				actor.InitOnLevel(game, level, position);
				break;
			case "item":
				Item item = content.index == ANY
					? ItemIndex.ProcureRandomItem(ItemIndex.FOOD_CATEGORY, 0, position)
					: ItemIndex.MakeItem(content.index, position);
				level.AddItem(item);
				break;
			case "effect":
				Effect effect = EffectIndex.MakeEffect(content.index, position);
				effect.Init(null, level);
				level.AddEffect(effect);
				break;
		}
	}

	/// <summary>
	/// The circle is made again on every build rather than saved, since its listener cannot be
	/// saved; once a boss has been called (Game.bossActorIndex is set) it does nothing more.
	/// While the player stands on it, it takes the scrolls the player carries, counting them in the
	/// run's GameMode.slottedScrolls, and once all the placed scrolls are in it calls the boss forth
	/// on a free tile beside it, the player standing on the circle itself.
	/// </summary>
	private void PlaceSummoningCircle(int effectIndex, Game game, Level level, Vector3 position) {
		ScriptHook circle = (ScriptHook)EffectIndex.MakeEffect(effectIndex, position);
		circle.Init(null, level);
		circle.generated = true;
		circle.lasting = true;
		level.AddEffect(circle);
		circle.hook.AddListener(() => {
			if (game.bossActorIndex >= 0) {
				return;
			}
			GameMode gameMode = game.gameMode;
			int needed = gameMode.placedScrolls.Length;
			Inventory inventory = game.playerMonster.GetComponent<Inventory>();
			foreach (Item item in new List<Item>(inventory.GetItems())) {
				if (item.GetComponent<Scroll>() != null) {
					inventory.RemoveItem(item);
					UnityEngine.Object.Destroy(item.gameObject);
					gameMode.slottedScrolls++;
					EventManager.TriggerEventNoArgs("inventory update");
					EventManager.TriggerEvent("log", new Dictionary<string, object> {{"message", "The circle holds " + gameMode.slottedScrolls + " of " + needed + " scrolls."}});
				}
			}
			if (gameMode.slottedScrolls < needed) {
				return;
			}
			foreach (Vector3 tile in level.ValidPositions(FOV.SquareBorder((int)position.x, (int)position.y, 1))) {
				if (level.mapLayer[(int)tile.y, (int)tile.x].traversable && level.ActorAt(tile) == null) {
					EventManager.TriggerEventOneArg("boss", tile);
					return;
				}
			}
		});
	}
}
