/// <summary>
/// Constant messages for an ability that cannot be used while the user is immobilized or has zero
/// sp.
/// </summary>
public class InCodeText
{
	public const string ABILITY_UNUSABLE_IMMOBILIZED = "This ability cannot be used when you are immobilized!";
	public const string ABILITY_UNUSABLE_ZERO_SP = "You need sp to use this ability!";
}
