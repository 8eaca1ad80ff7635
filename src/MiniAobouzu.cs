/*
 * Each EffectSomething call attacks every actor on the square ring one tile around this effect,
 * skipping the creator.
 */
using UnityEngine;

public class MiniAobouzu : Effect {
    private Dice damage;

    public void Init(Actor creator, Dice damage, Level level) {
        base.Init(creator, level);

        this.damage = damage;
    }

    protected override void EffectSomething() {
        if (level == null) {
            return;
        }

        int[,] border = FOV.SquareBorder((int)transform.position.x, (int)transform.position.y, 1);
        for (int i = 0, imax = border.GetLength(0); i < imax; i++) {
            Actor actor = level.ActorAt(new Vector3(border[i, 0], border[i, 1], 0));
            if (actor == null) {
                continue;
            }
            if (actor == creator) {
                continue;
            }

            // Every target gets its own damage roll at the maximum to-hit value.
            Attack attack = new Attack(damage.Roll(), Attack.MAX_TO_HIT);
            attack.Perform(null, creator, actor);
        }
    }
}
