/*
 * Holds two public flags, greenStuff and outerWalls, and has no behaviour.
 */
using UnityEngine;

public class Traversability : MonoBehaviour
{
    public bool greenStuff;
    public bool outerWalls;
}
