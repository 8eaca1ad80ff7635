/// <summary>
/// Shoots an arrow of ki along a line at a foe in sight (Kannushi).
/// </summary>
public class KiArrowAnimated : ShotAnimated {
	protected override string ClipName { get { return "KiArrow"; } }
}
