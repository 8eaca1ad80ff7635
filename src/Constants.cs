/*
 * Holds shared game-wide values: team ids, a team-to-team relation table written with the X, _ and
 * O codes, per-team minimap colours, priority numbers and rows of characters. The static
 * constructor fills the colour array once, so it is ready on first access to the class.
 */
using UnityEngine;

public static class Constants {
	public const int PLAYER_TEAM = 0;
	public const int MONSTER_TEAM = 1;
	public const int EXP_TEAM = 2;
	public const int PLAYER_NEUTRAL_TEAM = 3;
	public const int MONSTER_NEUTRAL_TEAM = 4;
	public const int FACTIONS = 5;
	
	/// <summary>
	/// Rows follow the team ids, as the trailing comments number them. The table is not symmetric
	/// (row 2, column 0 is _ while row 0, column 2 is X), so index order matters.
	/// </summary>
	public static int[,] FACTIONS_RELATIONS = new int[,]{
		{O, X, X, O, X},//0
		{X, O, _, _, _},//1
		{_, _, O, _, _},//2
		{O, _, _, O, _},//3
		{X, O, _, _, O}//4
	};
	
	public const int X = 0;
	public const int _ = 1;
	public const int O = 2;
	
	public static Color[] FACTIONS_MINIMAP_COLOURS;
	
	static Constants () {
		FACTIONS_MINIMAP_COLOURS = new Color[Constants.FACTIONS];
		ColorUtility.TryParseHtmlString ("#ff0000", out FACTIONS_MINIMAP_COLOURS[Constants.PLAYER_TEAM]);
		ColorUtility.TryParseHtmlString ("#fff700", out FACTIONS_MINIMAP_COLOURS[Constants.MONSTER_TEAM]);
		ColorUtility.TryParseHtmlString ("#fff700", out FACTIONS_MINIMAP_COLOURS[Constants.EXP_TEAM]);
		ColorUtility.TryParseHtmlString ("#ff69b4", out FACTIONS_MINIMAP_COLOURS[Constants.PLAYER_NEUTRAL_TEAM]);
		ColorUtility.TryParseHtmlString ("#fff700", out FACTIONS_MINIMAP_COLOURS[Constants.MONSTER_NEUTRAL_TEAM]);
	}
	
	public const int ETERNAL_LIFETIME = 100000;
	
	public const int ACTIVE_EFFECTS_PRIORITY = 200;
	public const int HUNGER_PRIORITY = 300;
	public const int BRAIN_PRIORITY = 500;
	
	public const int HP_REGEN_PRIORITY = 1000;
	public const int SP_REGEN_PRIORITY = 1001;
	public const int ABILITY_REGEN_PRIORITY = 1002;
	public const int INVENTORY_PRIORITY = 1003;
	
	public static string[] CHARACTERS_ENG = {
		"1234567890 ",
		"ABCDEFGHIJKLM",
		"NOPQRSTUVWXYZ",
		"abcdefghijklm",
		"nopqrstuvwxyz-",
		"()!?.,'\"#%&@$−", 
		":;\\/[]*+^<>=ōŌ"
	};
}
