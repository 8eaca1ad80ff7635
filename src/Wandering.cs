/*
 * Runs the wandering state of an actor's state machine: it picks a random reachable destination,
 * follows the path waypoint by waypoint, and moves the machine on when hostiles come into view or
 * the wander ends in sleep. ProcessTurn decides the turn and stores either a brain action or a
 * walking offset, which GetAction then returns, so the two must be called in that order.
 * OnPositionChanged advances the path index after each move, and OnRegeneratePaths flags a path
 * that crosses a given position so it is recomputed on the next turn. The path and index are saved
 * as plain numbers and restored.
 */
using PathFinding;
using System.Collections.Generic;
using UnityEngine;

public class Wandering : Dormant {

    private static string WANDERING_KEY = "wandering";
    private static string PATH_KEY = "_path";
    private static string INDEX_KEY = "_index";

    private Vector3[] path;
    private Vector3 offset;
    private IAction brainAction;
    /// <summary>
    /// True when no destination could be found; a finished path then ends in sleep instead of a new
    /// destination.
    /// </summary>
    private bool nowhereToGo;
    private bool canMove;
    /// <summary>
    /// Index of the next waypoint; path[indexInPath - 1] is where the actor should be after the
    /// last move.
    /// </summary>
    private int indexInPath;
    private bool regeneratePaths;

    public Wandering() { }

    public override void Init(Actor actor, IStateHandler prevState) {
        nowhereToGo = true;
        ChooseDestination(actor);
	}

    private void ChooseDestination(Actor actor) {
        var nonSolids = PathFinder.FindLegitDestinations(actor.game.level, actor, actor.transform.position);
        if (nonSolids.Count > 0) {
            // Picks only from the second half of the list: with 7 entries, halfIdx is 3 and
            // Random.Range(3, 7) yields an index from 3 to 6; with 1 entry it is index 0.
            int halfIdx = nonSolids.Count / 2;
            var dest = nonSolids[Random.Range(halfIdx, nonSolids.Count)];
            path = PathFinder.FindPath(actor.game.level, actor, actor.transform.position, dest);
            indexInPath = 0;
            nowhereToGo = false;
        } else {
            // The old path is kept; nowhereToGo alone records the failure.
            nowhereToGo = true;
        }
    }

	public override bool ProcessTurn(Actor actor, FSM fsm) {
        // Cached for GetAction, which has no actor parameter.
        canMove = actor.status.canMove;

        if (actor.CanSeeHostiles()) {
            fsm.MoveNext("targetFound");
            return true;
        }

        // A brain action takes over the turn; the path is left untouched for later turns.
        brainAction = actor.brain.GetWanderingAction();
        if (brainAction != null)
            return false;
        
        // Repaths to the same final waypoint, or picks a new destination if the path was empty.
        if (regeneratePaths) {
            regeneratePaths = false;
            if (path.Length == 0)
                ChooseDestination(actor);
            else {
                path = PathFinder.FindPath(
                    actor.game.level, 
                    actor, 
                    actor.transform.position, 
                    path[path.Length - 1]
                );
                indexInPath = 0;
            }
        }

        // Without a path it picks one and walks a zero offset this turn.
        if (path == null) {
            ChooseDestination(actor);
            offset = Vector3.zero;
            return false;
        }

        if (indexInPath >= path.Length) {
            // At the end of the path: sleep if no destination exists, or on about one turn in ten;
            // otherwise pick another destination.
            if (nowhereToGo || Random.value < 0.1f) {
                fsm.MoveNext("fellAsleep");
                return true;
            } else {
                ChooseDestination(actor);
            }
        }

        // A finished path is also left when no new destination was found.
        if (path.Length == 0 || indexInPath >= path.Length) {
            ChooseDestination(actor);
            offset = Vector3.zero;
        } else if(indexInPath > 0 && path[indexInPath - 1] != actor.transform.position) {
            ChooseDestination(actor);
            offset = Vector3.zero;
        } else
            offset = path[indexInPath] - actor.transform.position;

        return false;
    }

	public override IAction GetAction(ActionPool actionPool) {
        if (brainAction == null) {
            // With no brain action it walks the stored offset, or rests when the actor could not
            // move at the start of the turn.
            if (canMove)
                return new WalkAction(offset);
            else
                return new RestAction();
        } else
            return brainAction;
	}

	public override void OnRegeneratePaths(Actor actor, Vector3 pos) {
        if (nowhereToGo || path == null)
            return;

        // An empty path always repaths; otherwise only a path that includes pos does.
        regeneratePaths = path.Length == 0;
        foreach (var step in path) {
            if (step == pos) {
                regeneratePaths = true;
                break;
            }
        }
    }

	public override void OnPositionChanged(Actor actor) {
        indexInPath++;
	}

    public override void SaveToDictionary(Dictionary<string, object> dictionary) {
        // Nothing is saved without a path, which LoadFromDictionary detects by the missing path
        // key.
        if (path == null)
            return;

        // Each waypoint as an x, y pair; z is dropped and restored as 0 on load.
        float[,] pathArr = new float[path.Length, 2];
        int c = 0;
        foreach (var step in path) {
            pathArr[c, 0] = step.x;
            pathArr[c++, 1] = step.y;
        }

        dictionary.Add(WANDERING_KEY + PATH_KEY, pathArr);
        dictionary.Add(WANDERING_KEY + INDEX_KEY, indexInPath);
    }

    public override void LoadFromDictionary(Dictionary<string, object> dictionary) {
        if (!dictionary.ContainsKey(WANDERING_KEY + PATH_KEY))
            return;

        var pathArr = (float[,])dictionary[WANDERING_KEY + PATH_KEY];
        var length = pathArr.GetLength(0);

        path = new Vector3[length];
        for (int i = 0; i < length; i++) {
            path[i] = new Vector3(pathArr[i, 0], pathArr[i, 1], 0);
        }

        // The index key must exist whenever the path key does, as SaveToDictionary writes both.
        indexInPath = (int)dictionary[WANDERING_KEY + INDEX_KEY];
    }
}
