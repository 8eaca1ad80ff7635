/*
 * Contract for turning a map position and an integer extension into an Action.
 */
using Vector2 = UnityEngine.Vector2;
public interface ActionExporter {
    Action ExportAction(Vector2 position, int extension);
}
