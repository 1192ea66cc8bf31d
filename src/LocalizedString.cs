/*
 * Loads key/value text tables from a localization text asset in Resources and, when one exists,
 * from an asset bundle, then answers lookups by key. LoadLanguage maps the system language to a
 * column index. ReadLocalizationFile splits each line on '=' and fills a Hashtable. GetText loads
 * on demand, looks in the bundle table first, then in the Resources table, and otherwise returns
 * the key. Both tables are static and shared, so ChangeLenguage drops the Resources table to force
 * a reread.
 */
using System.IO;
using System.Collections;
using UnityEngine;
using AssetBundles;

//<summary>
// Class to load a localizable table
//</summary>
public class LocalizedString
{
    /// <summary>
    /// Table parsed from the Resources asset; GetText falls back to it when the bundle table lacks
    /// a key.
    /// </summary>
    private static Hashtable textTable;
    /// <summary>
    /// Table parsed from the asset bundle; GetText checks it first, and it is replaced by a new
    /// Hashtable on each parse.
    /// </summary>
    private static Hashtable textTableBundle;
    public static bool isLoaded = false;

    //<summary>
    // Loads the text tables for the system language
    //</summary>
    public static bool LoadLanguage() // loads textTable.
    {
        // Returns at once only when both tables exist; with no bundle table, each call loads both
        // assets again before returning.
        if (textTable != null && textTableBundle != null)
        {
            return true;
        }

        var lang = "en";

        switch (Application.systemLanguage)
        {
            case SystemLanguage.English: lang = "en"; break;
            case SystemLanguage.Italian: lang = "it"; break;
            case SystemLanguage.French: lang = "fr"; break;
            case SystemLanguage.German: lang = "de"; break;
            case SystemLanguage.Spanish: lang = "es"; break;
            case SystemLanguage.Portuguese: lang = "pt"; break;
            case SystemLanguage.Russian: lang = "ru"; break;
            default: lang = "en"; break;
        }

        string assetName = "LocalizableString";
        string filePath = "Localization/" + assetName;

        // Column order after the key column: the position of lang here plus one is the column read
        // on each line.
        string[] languages = new[] { "en", "it", "fr", "de", "es", "es-latam", "pt", "pt-br", "ru" };

        TextAsset textAsset = (TextAsset)Resources.Load(filePath, typeof(TextAsset));
        TextAsset textAssetBundle = AssetBundleManager.GetAsset<TextAsset>(AssetBundleManager.BundleLocalization, assetName, false);
        // With no bundle asset and a table already parsed, the Resources table is kept as it is.
        if (textAssetBundle == null && textTable != null)
        {
            return true;
        }

        if (textAsset == null)
        {
            Debug.Log(filePath + " file not found.");
            return false;
        }

        // Starts at 1 because column 0 holds the key; for "de" the loop counts three mismatches
        // and gives 4.
        int languageIndex = 1;

        // Finds index of language in languages array
        foreach (var _lang in languages)
        {
            if (_lang != lang)
            {
                languageIndex++;
                continue;
            }
            break;
        }

        if (textTable == null)
        {
            textTable = new Hashtable();
        }

        // Cleared before parsing because ReadLocalizationFile never overwrites a key it already
        // holds.
        textTable.Clear();

        ReadLocalizationFile(textAsset, languageIndex, ref textTable);

        if (textAssetBundle != null)
        {
            textTableBundle = new Hashtable();
            textTableBundle.Clear();

            ReadLocalizationFile(textAssetBundle, languageIndex, ref textTableBundle);
        }

        return true;
    }

    private static void ReadLocalizationFile(TextAsset textAsset, int languageIndex, ref Hashtable textTable)
    {
        StringReader reader = new StringReader(textAsset.text);
        string line;
        char[] charToTrim = { ' ', '"' };

        while ((line = reader.ReadLine()) != null)
        {

            // Lines with fewer than two fields are skipped; exactly two fields is a plain
            // key=value line, and more fields are per-language columns.
            string[] kvp = line.Split('=');
            if (kvp.Length < 2)
            {
                continue;
            }

            if (kvp.Length == 2)
            {
                string key = kvp[0].Trim(charToTrim);
                string value = kvp[1].Trim(charToTrim);
                // Turns the two-character sequence \n into a real newline and rewrites "color:#"
                // as "color=#".
                value = value.Replace("\\n", "\n").Replace("color:#", "color=#");

                if (key == null || value == null || key == string.Empty)
                {
                    continue;
                }

                // The first occurrence of a key wins, and later duplicates are ignored.
                if (textTable.ContainsKey(key) == false)
                {
                    textTable.Add(key, value);
                }
            }
            else
            {
                string key = kvp[0].Trim(charToTrim);
                string value = kvp[languageIndex].Trim(charToTrim);
                //FALLBACK: IF for given language index no localization found, use the third column for displaying text.
                if (value == string.Empty)
                    value = kvp[2].Trim(charToTrim);

                value = value.Replace("\\n", "\n").Replace("color:#", "color=#");

                if (key == null || value == null || key == string.Empty)
                {
                    continue;
                }

                if (textTable.ContainsKey(key) == false)
                {
                    textTable.Add(key, value); // adds new key/value pair
                }
            }
        }
        reader.Close(); // closes the reader
    }

    //<summary>
    // Get the string that corresponds to the key
    //</summary>
    public static string GetText(string key)
    {
        // Loads on demand, so callers need no setup call first.
        LoadLanguage();

        if (textTableBundle != null && textTableBundle.ContainsKey(key))
        {
            return (string)textTableBundle[key];
        }

        // A key found in neither table is returned unchanged.
        return textTable != null && textTable.ContainsKey(key) ? (string)textTable[key] : key;
    }

    /// <summary>
    /// Same mapping as LoadLanguage; any language outside the seven listed gives "en".
    /// </summary>
    public static string getLanguage()
    {
        SystemLanguage sl = Application.systemLanguage;
        string lang = "en";

        switch (sl)
        {
            case SystemLanguage.English: lang = "en"; break;
            case SystemLanguage.Italian: lang = "it"; break;
            case SystemLanguage.French: lang = "fr"; break;
            case SystemLanguage.German: lang = "de"; break;
            case SystemLanguage.Spanish: lang = "es"; break;
            case SystemLanguage.Portuguese: lang = "pt"; break;
            case SystemLanguage.Russian: lang = "ru"; break;
            default: lang = "en"; break;
        }
        return lang;
    }


    /// <summary>
    /// Replaces the Resources table directly; GetText still prefers the bundle table for any key
    /// that table holds.
    /// </summary>
    public static void setTextTable(Hashtable t)
    {
        textTable = t;
    }
    public static Hashtable getTextTable()
    {
        return textTable;
    }
    /// <summary>
    /// Only the Resources table is dropped; LoadLanguage then rereads both assets and replaces the
    /// bundle table if the bundle asset is found.
    /// </summary>
    public static void ChangeLenguage()
    {
        textTable = null;
        LoadLanguage();
    }
}
