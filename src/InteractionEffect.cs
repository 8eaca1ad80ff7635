/*
 * Declares a delegate that tests a location, and the kinds of interaction effect.
 */
using Vector3 = UnityEngine.Vector3;
public delegate bool CheckLocation(Vector3 location);
public enum EffectType {
    ATMOSPHERIC,
    GROUND,
    VEGETATION,
    IN_GROUND,
    SCRIPT_HOOK,
}
