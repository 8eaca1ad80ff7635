/// <summary>
/// Throws an icicle along a line at a foe in sight (Yuki-onna).
/// </summary>
public class ThrowIcicleAnimated : ShotAnimated {
	protected override string ClipName { get { return "ThrowIcicle"; } }
}
