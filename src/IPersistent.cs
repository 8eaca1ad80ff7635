/*
 * Contract for saving and restoring state through a string-keyed dictionary.
 */
using System.Collections.Generic;

public interface IPersistent {
    void SaveToDictionary(Dictionary<string, object> dictionary);
    void LoadFromDictionary(Dictionary<string, object> dictionary);
}
