using UnityEngine.Events;

/// <summary>
/// Hitodama never acts; killing it levels up the killer and fires wasKilled.
/// </summary>
public class HitodamaBrain : MonsterBrain {

    public UnityEvent wasKilled;
    
    public HitodamaBrain() { }

    public override IAction GetAction() {
        return new RestAction();
    }
    
    public override void OnDied(Actor killer, Attack.DamageSource damageSource) {
        if (killer != null && !killer.status.isDead)
            killer.SendMessage("LevelUp");
        wasKilled.Invoke();
    }

    public override int GetTeam() {
        // The player's neutral team when it matches the player's monster kind, otherwise the exp team.
        return actor.game.playerMonster.yokaiIndex == actor.yokaiIndex ? Constants.PLAYER_NEUTRAL_TEAM : Constants.EXP_TEAM;
    }
}
