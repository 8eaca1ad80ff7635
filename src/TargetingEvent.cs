/// <summary>
/// Older name of the targeting modes, still used by IlluminateAnimated, which stores the enum
/// itself under "mode"; TargetingEventArgs.ModeOf reads it like the ints the other powers store.
/// </summary>
public class TargetingEvent {

	public enum TargetingMode {
		/// <summary>Light shot all around the shooter: the area mode.</summary>
		SHOOT = (int)TargetingEventArgs.Mode.AREA
	}
}
