/*
 * Places a tree obstacle on its tile. Init marks the map cell as blocking movement, shots and
 * sight, picks a random skin, and rebuilds paths and visibility. OnFinishFinish sets those flags
 * back and rebuilds both again. The tree finishes when its creator dies, through the "died"
 * listener.
 */
using UnityEngine;

public class KodamaTree : Effect {
    public Sprite[] treeSkins;

    public override void Init(Actor creator, Level level) {
        base.Init(creator, level);

        Vector3 position = transform.position;
        // mapLayer is indexed row first, so y comes before x.
        TileMetaInfo tileMetaInfo = level.mapLayer[(int)position.y, (int)position.x];
        tileMetaInfo.traversable = false;
        tileMetaInfo.canShootThrough = false;
        tileMetaInfo.greenStuff = true;

        // The integer Random.Range excludes its upper bound, so any skin from 0 to Length - 1 can
        // be picked.
        spriteRenderer.sprite = treeSkins[Random.Range(0, treeSkins.Length)];

        // This reads the same cell as tileMetaInfo above.
        TileMetaInfo tileMetaInfoUnderTree = level.mapLayer[(int)transform.position.y, (int)transform.position.x];
        if (tileMetaInfoUnderTree != null) {
            tileMetaInfoUnderTree.transparent = false;
        }

        // Paths are rebuilt so pathfinding routes around the new obstacle, and sight is worked
        // out again.
        level.RegeneratePathsAroundPoint(position);
        level.DirtyVisibility();
    }

    public override void OnFinishFinish() {
        Vector3 position = transform.position;
        TileMetaInfo tileMetaInfo = level.mapLayer[(int)position.y, (int)position.x];
        tileMetaInfo.traversable = true;
        tileMetaInfo.canShootThrough = true;
        tileMetaInfo.greenStuff = false;

        // The cell is made traversable before paths are rebuilt, so new routes can pass through
        // it.
        level.RegeneratePathsAroundPoint(position);

        TileMetaInfo tileMetaInfoUnderTree = level.mapLayer[(int)transform.position.y, (int)transform.position.x];
        if (tileMetaInfoUnderTree != null) {
            tileMetaInfoUnderTree.transparent = true;
        }

        level.DirtyVisibility();
    }

    void OnEnable() {
        EventManager.StartListeningOneArg("died", SummonerDeathListener);
    }

    void OnDisable() {
        EventManager.StopListeningOneArg("died", SummonerDeathListener);
    }

    private void SummonerDeathListener(object actorIndex) {
        if (creatorActorIndex == (int)actorIndex) {
            OnFinish();
        }
    }

}
