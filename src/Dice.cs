/*
 * Dice notation: amount dice of sides faces plus a flat shift, with rolling, a rough strength
 * comparison and text output.
 */
using System;
using UnityEngine;

[Serializable]
public class Dice {
    public static Dice d11;
    public static Dice d12;
    public static Dice d13;

    static Dice() {
        d11 = new Dice(1, 1);
        d12 = new Dice(1, 2);
        d13 = new Dice(1, 3);
    }

    public int amount;
    public int sides;
    public int shift;

    public Dice(int amount, int sides) {
        this.amount = amount;
        this.sides = sides;
        this.shift = 0;
    }

    public Dice(int amount, int sides, int shift) {
        this.amount = amount;
        this.sides = sides;
        this.shift = shift;
    }

    public Dice(Dice other) {
        this.amount = other.amount;
        this.sides = other.sides;
        this.shift = other.shift;
    }

    /// <summary>
    /// Random.Range excludes its int upper bound, so each die gives 1 to sides. For example, 2d6+1
    /// yields 3 to 13, and an amount of 0 yields just shift.
    /// </summary>
    public int Roll() {
        int result = shift;
        for(int i = 0; i < amount; i++) {
            result += UnityEngine.Random.Range(1, sides+1);
        }
        return result;
    }

    /// <summary>
    /// Ranks dice by their top face total, amount*sides, but the lower total still wins when its
    /// shift exceeds half of the other's total: 1d4+5 beats 1d8 because 5 &gt; 8/2.
    /// </summary>
    public bool IsBetterThan(Dice other) {
        int dmg = this.amount * this.sides;
        int dmg2 = other.amount * other.sides;
        if(dmg > dmg2 && other.shift < dmg/2) {
            return true;
        }
        else if(dmg == dmg2) {
            if(this.amount > other.amount || this.shift > other.shift) {
                return true;
            }
        }
        else if(dmg < dmg2 && this.shift > dmg2/2) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Any nonzero shift selects the full form, so 3d1 prints 3 while 3d1+2 prints 3d1+2.
    /// </summary>
    public string AsString() {
        if(shift != 0) {
            return amount + "d" + sides + "+" + shift;
        }
        else if(sides == 1) {
            return amount + string.Empty;
        }
        return amount + "d" + sides;
    }
}
