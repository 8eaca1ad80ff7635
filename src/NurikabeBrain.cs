/*
 * Chooses the Nurikabe's turns. In a fight it guards when orthogonally adjacent, below half HP and
 * not already protected, then crushes an orthogonally adjacent target, then uses wallpress when
 * any tile next to the target is a wall. While wandering or searching it rests as long as the
 * passwall effect lasts. When wandering without that effect it has a 25% chance each turn to try
 * passwall beside a wall. Start caches the effect indices and the ActiveEffects component.
 */
using UnityEngine;

public class NurikabeBrain : MonsterBrain
{
    public GameObject protectedEffect;
    public GameObject passwallEffect;

    private int protectedEffectIndex;
    private int passwallEffectIndex;
    private ActiveEffects activeEffects;

    public NurikabeBrain() : base() {}

    void Start() {
        protectedEffectIndex = StatusEffectIndex.GetIndex(protectedEffect);
        passwallEffectIndex = StatusEffectIndex.GetIndex(passwallEffect);

        activeEffects = GetComponent<ActiveEffects>();
    }

    public override IAction GetInFightAction(Actor target) {
        int currentSp = actor.stats.sp.currentValue;
        float distance = Vector3.Distance(actor.transform.position, target.transform.position);

        Ability[] abilities = actionPool.GetAbilities();

        Ability guard = abilities[0];
        GuardAnimated a_guard = (GuardAnimated) actionPool.GetAction(1);
        // distance == 1 holds only for orthogonal neighbours. Half HP uses integer division, so
        // with a maximum of 15 the guard is used at 6 HP or below.
        if (guard.level >= 0 && guard.cost[guard.level] <= currentSp && distance == 1 &&
            actor.stats.hp.currentValue < (actor.stats.hp.maximumValue/2) &&
            !activeEffects.UnderEffect(protectedEffectIndex)) {
            a_guard.Init(TargetingPart.NOT_NEEDED);
            return a_guard;
        }

        Ability crush = abilities[1];
        CrushAnimated a_crush = (CrushAnimated) actionPool.GetAction(2);
        if (crush.level >= 0 && crush.cost[crush.level] <= currentSp && distance == 1) {
            a_crush.Init(TargetingPart.NOT_NEEDED);
            return a_crush;
        }

        WallpressAnimated a_wallpress = (WallpressAnimated) actionPool.GetAction(4);
        if (a_wallpress.CanPerform(actor)) {
            // The map is indexed [y, x], and positions are cast to int. The first neighbouring
            // wall found in DIRS order triggers wallpress.
            foreach (Vector3 dir in SquareGrid.DIRS) {
                Vector3 pos = target.transform.position + dir;
                if (actor.game.level.mapLayer[(int)pos.y, (int)pos.x].wall) {
                    a_wallpress.Init();
                    return a_wallpress;
                }
            }
        }

        return null;
    }

    public override IAction GetWanderingAction() {
        // While passwall is active, the monster rests instead of acting.
        if (activeEffects.UnderEffect(passwallEffectIndex)) {
            return new RestAction();
        }

        // Passwall is considered only when a tile next to the actor itself is a wall.
        if (Random.value < 0.25f) {
            PasswallAnimated a_pw = (PasswallAnimated) actionPool.GetAction(3);
            if (a_pw.CanPerform(actor)) {
                foreach (Vector3 dir in SquareGrid.DIRS) {
                    Vector3 pos = actor.transform.position + dir;
                    if (actor.game.level.mapLayer[(int)pos.y, (int)pos.x].wall) {
                        a_pw.Init(TargetingPart.NOT_NEEDED);
                        return a_pw;
                    }
                }
            }
        }

        return null;
    }

    public override IAction GetInSearchAction() {
        if (activeEffects.UnderEffect(passwallEffectIndex)) {
            return new RestAction();
        }

        return null;
    }
}
