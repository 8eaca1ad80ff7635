/*
 * Test scene that loads every text asset under Resources/Blueprints as a RoomBlueprint and drives
 * the shared LevelGenerator from World with the first biome. AdvanceLevelGeneration runs one
 * generator step, and Generate builds a batch of levels from blueprint selections.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/*
    Scene that loads the room blueprints and drives the LevelGenerator
    to generate levels step by step or in bulk.
*/

public class LevelGenerationScene : MonoBehaviour {
  private LevelGenerator levelGenerator;
  private World world;

  private List<RoomBlueprint> blueprints;

  private void Start() {
    world = GameObject.Find("World").GetComponent<World>();
    levelGenerator = world.levelGenerator;
    levelGenerator.SetBiome(world.biomes[0]);

    blueprints = new List<RoomBlueprint>();
    var blueprintsText = Resources.LoadAll("Blueprints");
    foreach (var bp in blueprintsText) {
      blueprints.Add(RoomBlueprint.Load(((TextAsset)bp).text));
    }

    Debug.Log("Blueprint count: " + blueprints.Count);
  }

  public void AdvanceLevelGeneration() {
    levelGenerator.NextStep(0);
  }

  public void Generate(int count) {
    int levelIndex = 0;
    List<RoomBlueprint> selectedBlueprints = new List<RoomBlueprint>();
    List<RoomBlueprint> freshBlueprints = new List<RoomBlueprint>();
    foreach (var bp in blueprints) {
      freshBlueprints.Add(bp);
    }

    List<int> room2blueprint = new List<int>();
    for (int i = 0; i < count; ++i) {
      selectedBlueprints.Clear();
      room2blueprint.Clear();
      // Random.Range with ints excludes the maximum, so each level gets 1 or 2 blueprints. Picked
      // blueprints are removed from freshBlueprints and never reused, so once the pool is empty
      // later levels get none. room2blueprint is passed empty.
      int bpCount = Mathf.Min(Random.Range(1, 3), freshBlueprints.Count);
      while (selectedBlueprints.Count < bpCount) {
        var bp = freshBlueprints[Random.Range(0, freshBlueprints.Count)];
        freshBlueprints.Remove(bp);
        selectedBlueprints.Add(bp);
      }

      levelGenerator.MakeLevel(levelIndex, world.biomes[0], selectedBlueprints, room2blueprint);
      levelIndex += 1;
    }
  }
}
