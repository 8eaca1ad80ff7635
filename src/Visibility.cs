/*
 * Tracks whether an actor can be seen and drives its sprite and minimap marker. FOV updates and
 * SetVisibility both recompute the renderers and broadcast OnVisibilityChanged through
 * SendMessage, which MiniHealthBarComponent receives. UpdateMinimapSymbol must supply the marker
 * renderer before either update runs. playerVisible is true for the player, or when the actor is
 * both in the FOV and visible; its setter ignores any value.
 */
using UnityEngine;


public class Visibility : MonoBehaviour
{

    public bool visible, inFov, puppetGraphicsVisible, unitGraphicsVisible;
    public static bool omniscience, stairscience;
    private SpriteRenderer spriteRenderer;
    private SpriteRenderer minimapSymbolSpriteRenderer;
    private Actor actor;

    public bool playerVisible
    {
        get
        {
            return (inFov && visible) || actor.brain.IsPlayer();
        }
        set { }
    }

    void Awake()
    {
        visible = puppetGraphicsVisible = unitGraphicsVisible = true;
        spriteRenderer = GetComponentInChildren<SpriteRenderer>();
        actor = GetComponent<Actor>();
    }

    public void OnFovUpdate(bool inFov)
    {
        this.inFov = inFov;
        spriteRenderer.enabled = puppetGraphicsVisible && inFov;
        // The marker shows under omniscience, or when the puppet is shown and in view. In any
        // other case it shows only under stairscience for yokai 5.
        minimapSymbolSpriteRenderer.enabled = Visibility.omniscience || ((!puppetGraphicsVisible || !inFov) ? (Visibility.stairscience && actor.yokaiIndex == 5) : true);
        SendMessage("OnVisibilityChanged", unitGraphicsVisible && inFov, SendMessageOptions.DontRequireReceiver);
    }

    public void SetVisibility(bool visible, bool puppetGraphicsVisible, bool unitGraphicsVisible)
    {
        this.visible = visible;
        this.puppetGraphicsVisible = puppetGraphicsVisible;
        this.unitGraphicsVisible = unitGraphicsVisible;

        // Outside the FOV only the fields change, and the renderers wait for the next OnFovUpdate.
        if (inFov)
        {
            spriteRenderer.enabled = puppetGraphicsVisible && inFov;
            // As in OnFovUpdate, a hidden puppet's marker stays on under stairscience for yokai 5.
            minimapSymbolSpriteRenderer.enabled = Visibility.omniscience || puppetGraphicsVisible || (Visibility.stairscience && actor.yokaiIndex == 5);
            SendMessage("OnVisibilityChanged", unitGraphicsVisible && inFov, SendMessageOptions.DontRequireReceiver);
        }
    }

    public void UpdateMinimapSymbol(SpriteRenderer minimapSymbolSpriteRenderer)
    {
        this.minimapSymbolSpriteRenderer = minimapSymbolSpriteRenderer;
    }

    /// <summary>
    /// The player's team colour is kept only for the player; any other creature of that team uses
    /// the player's neutral colour.
    /// </summary>
    public void UpdateMinimapSymbolColor()
    {
        int teamId = actor.brain.GetTeam();
        if (teamId == Constants.PLAYER_TEAM && !actor.brain.IsPlayer())
            teamId = Constants.PLAYER_NEUTRAL_TEAM;
        // The team id is used directly as an index into the colour table.
        minimapSymbolSpriteRenderer.color = Constants.FACTIONS_MINIMAP_COLOURS[teamId];
    }
}
