/// <summary>
/// Throws a blade of spirit along a line at a foe in sight (Hanya).
/// </summary>
public class SpiritShurikenAnimated : ShotAnimated {
	protected override string ClipName { get { return "SpiritShuriken"; } }
}
