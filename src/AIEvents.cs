/// <summary>
/// String names for AI events: waking, falling asleep, and finding, losing or forgetting a target.
/// </summary>
public static class AIEvents {
    public const string wokeUp = "wokeUp";
    public const string fellAsleep = "fellAsleep";
    public const string targetFound = "targetFound";
    public const string targetLost = "targetLost";
    public const string targetForgotten = "targetForgotten";
}
