/*
 * Chooses the Kodama's turns. In a fight it lays soft grass on its own tile, then spiky shrubs on
 * a target of a different yokai kind, each only when that effect is absent from the tile and not
 * already visible to the actor. While wandering it first tries mitosis onto an adjacent tile
 * holding a bone pile and no actor, then rolls the configured chances for grass and then shrubs.
 * Start resolves the effect and item codes and builds the targeting helper the wander hook uses.
 */
using System.Linq;
using UnityEngine;

public class KodamaBrain : MonsterBrain
{
    public GameObject grassEffect;
    public float spawnGrassChance;
    public GameObject shrubsEffect;
    public float spawnShrubsChance;
    public GameObject pileOfBones;

    int grassEffectIndex;
    int shrubsEffectIndex;
    int pileOfBonesIndex;

    private TargetingPart targetingPart;

    public KodamaBrain() : base() {}

    void Start() {
        grassEffectIndex = EffectIndex.GetIndex(grassEffect);
        shrubsEffectIndex = EffectIndex.GetIndex(shrubsEffect);
        pileOfBonesIndex = ItemIndex.GetItemCode(pileOfBones);

        // Built with null arguments and used here only to query the direction of the nearest bone
        // pile.
        targetingPart = new TargetingPart(null, null);
    }

    public override IAction GetInFightAction(Actor target) {
        Vector3 currentPosition = actor.transform.position;
        Vector3 targetPosition = target.transform.position;

        Level level = actor.game.level;

        EffectPile targetEffectPile = level.EffectsAt(targetPosition);
        EffectPile currentEffectPile = level.EffectsAt(currentPosition);

        SoftGrassAnimated a_grass = (SoftGrassAnimated) actionPool.GetAction(1);
        if (a_grass.CanPerform(actor)) {
            // A null pile means the tile has no effects, which counts the same as lacking grass.
            if (currentEffectPile == null || !currentEffectPile.Contains(grassEffectIndex)) {
                if (!actor.CanSeeEffect(grassEffectIndex)) {
                    a_grass.Init();
                    return a_grass;
                }
            }
        }

        SpikyShrubsAnimated a_shrubs = (SpikyShrubsAnimated) actionPool.GetAction(2);
        // Shrubs are never laid against a target of the same yokai kind. The check looks at the
        // target's tile, not the actor's.
        if (actor.yokaiIndex != target.yokaiIndex && a_shrubs.CanPerform(actor)) {
            if (targetEffectPile == null || !targetEffectPile.Contains(shrubsEffectIndex)) {
                if (!actor.CanSeeEffect(shrubsEffectIndex)) {
                    a_shrubs.Init();
                    return a_shrubs;
                }
            }
        }

        return null;
    }

    public override IAction GetWanderingAction() {
        MitosisAnimated a_mitosis = (MitosisAnimated) actionPool.GetAction(4);
        if (a_mitosis.CanPerform(actor)) {
            // The direction is used as an offset from the actor. The resulting tile must hold
            // bones and no actor before mitosis is chosen.
            Vector2 inBoneDirection = (Vector2) targetingPart.InDirectionOfAnItem(actor, pileOfBonesIndex);
            Vector3 potentialPosition = actor.transform.position + new Vector3(inBoneDirection.x, inBoneDirection.y, 0);
            Pile pile = actor.game.level.ItemsAt(potentialPosition);
            if (pile != null && pile.Contains(pileOfBonesIndex) && actor.game.level.ActorAt(potentialPosition) == null) {
                a_mitosis.Init(TargetingPart.NOT_NEEDED);
                return a_mitosis;
            }
        }

        // The two rolls are independent. With chances of 0.3 and 0.2, grass is chosen in about 30%
        // of turns, and shrubs are only considered when grass was not returned.
        if (UnityEngine.Random.value < spawnGrassChance) {
            SoftGrassAnimated a_grass = (SoftGrassAnimated) actionPool.GetAction(1);
            if (a_grass.CanPerform(actor)) {
                a_grass.Init(TargetingPart.NOT_NEEDED);
                return a_grass;
            }
        }

        if (UnityEngine.Random.value < spawnShrubsChance) {
            SpikyShrubsAnimated a_shrubs = (SpikyShrubsAnimated) actionPool.GetAction(2);
            if (a_shrubs.CanPerform(actor)) {
                a_shrubs.Init(TargetingPart.NOT_NEEDED);
                return a_shrubs;
            }
        }

        return null;
    }
}
