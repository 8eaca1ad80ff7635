/// <summary>
/// String names for the AI behaviour states: dormant, wandering, attacking, searching, ambushing
/// and following.
/// </summary>
public static class AIStates {
    public const string dormant = "dormant";
    public const string wandering = "wandering";
    public const string attacking = "attacking";
    public const string searching = "searching";
    public const string ambushing = "ambushing";
    public const string following = "following";
}
