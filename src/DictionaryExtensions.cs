/*
 * Formats a dictionary as one "key separator value" line per entry, in enumeration order.
 */
using System.Collections.Generic;
using UnityEngine;

public static class DictionaryExtensions
{
    public static string Log<T, U>(this Dictionary<T, U> d, string keyValueSeparator = " : ")
    {
        string text = string.Empty;
        foreach (KeyValuePair<T, U> pair in d)
        {
            text += pair.Key.ToString() + keyValueSeparator + pair.Value.ToString() + "\n";
        }
        if (text.Length == 0)
            return text;
        // Drops the trailing newline; an empty dictionary gives back an empty string.
        return text.Remove(text.Length - 1, 1);
    }
}
