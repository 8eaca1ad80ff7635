// Imported by Biome; the level generation types themselves (LevelGenerator, Cell, TileCell,
// RoomBlueprint) live in the global namespace.
namespace LevelGen { }
