// Imported by the brains' movement states; the path-finding types themselves (SquareGrid,
// VisibleGrid, BreadthFirst, AStar, PathFinder) live in the global namespace.
namespace PathFinding { }
