/// <summary>
/// Fires a bullet of foxfire along a line at a foe in sight (Kitsune).
/// </summary>
public class AuraBulletAnimated : ShotAnimated {
	protected override string ClipName { get { return "AuraBullet"; } }
}
