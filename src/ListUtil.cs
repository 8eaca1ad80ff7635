/*
 * Shuffles a list in place. Range's exclusive int bound lets k run from 0 to n, so any item may
 * stay where it is.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ListUtil {
    public void Shuffle<T>(List<T> list) {
        int n = list.Count;
        while (n > 1) {
            n--;
            int k = UnityEngine.Random.Range(0, n+1);
            T value = list[k];
            list[k] = list[n];
            list[n] = value;
        }
    }
}
