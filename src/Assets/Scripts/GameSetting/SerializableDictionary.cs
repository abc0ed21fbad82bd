/*
 * Lets a Dictionary survive Unity serialization by copying its pairs into two parallel lists
 * before saving and rebuilding the dictionary from them after loading.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class SerializableDictionary<TKey, TValue> : Dictionary<TKey, TValue>, ISerializationCallbackReceiver
{
    [SerializeField]
    List<TKey> keys = new();
    [SerializeField]
    List<TValue> values = new();

    public void OnBeforeSerialize()
    {
        keys.Clear();
        values.Clear();
        foreach (var pair in this)
        {
            keys.Add(pair.Key);
            values.Add(pair.Value);
        }
    }

    public void OnAfterDeserialize()
    {
        Clear();

        // Unequal counts would pair keys with the wrong values, so loading stops with an
        // exception.
        if (keys.Count != values.Count)
        {
            throw new Exception($"there are {keys.Count} keys and {values.Count} values after deserialization. Make sure that both key and value types are serializable.");
        }

        for (var i = 0; i < keys.Count; i++)
        {
            // Add throws if the lists hold a duplicate key.
            Add(keys[i], values[i]);
        }
    }
}
