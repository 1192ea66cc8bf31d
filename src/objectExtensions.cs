/*
 * Conversion helpers for loosely typed data: one parses an object's text as an int, the other
 * rebuilds a string-keyed dictionary with typed keys and values.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class objectExtensions
{
    public static int ToInt(this object o)
    {
        int result;
        // Text that does not parse, such as "1.5", logs an error and gives 0.
        if (int.TryParse(o.ToString(), out result))
        {
            return result;
        }
        else
        {
            Debug.LogError("Object '" + o.ToString() + "' could not be parsed, returning 0.");
            return 0;
        }
    }

    public static Dictionary<K, V> ToDictionary<K, V>(this Dictionary<string, object> o, Func<string, K> keyParser, Func<object, V> valueParser)
    {
        Dictionary<K, V> dict = new Dictionary<K, V>();
        foreach (KeyValuePair<string, object> kv in o)
        {
            // Add throws when two keys parse to the same value, for example "1" and "01" with
            // int.Parse.
            dict.Add(keyParser.Invoke(kv.Key), valueParser.Invoke(kv.Value));
        }
        return dict;
    }
}
