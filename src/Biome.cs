using LevelGen;
using UnityEngine;
/// <summary>
/// Inspector-configured prefab sets; every array may be empty or null.
/// </summary>
public class Biome : MonoBehaviour
{

    //These configure the floor and door and wall tilesets for each biome
    public GameObject[] floorTiles;


    public GameObject[] wallTiles;


    /// <summary>
    /// Single door prefab per biome.
    /// </summary>
    public GameObject door;

}
