/*
 * Text helpers: capitalise the first letter, letting null pass through, and shorten numbers of
 * 1000 or more to whole thousands, so 1999 becomes 1k.
 */
using System;
using UnityEngine;

public class StringFormatter {
    public string FirstLetterToUpper(string str) {
        if(str == null)
            return null;

        if(str.Length > 1)
            return char.ToUpper(str[0]) + str.Substring(1);

        return str.ToUpper();
    }

    public string NumberToKs(int number) {
        if(number < 1000) {
            return number.ToString();
        }
        return (number/1000) + "k";
    }
}
