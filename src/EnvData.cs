/*
 * Resolves environment assets and colours from a static table keyed by lowercased ID names, with
 * each entry mapping every ENV to an asset name or colour string. objectList must be filled before
 * any lookup. Get tries Resources under the "Env/" prefix, then the "env" asset bundle, and logs
 * an error if both fail. Colour helpers prepend '#' to the stored hex text and parse it.
 */
using System.Collections.Generic;
using UnityEngine;

public class EnvData
{
    /// <summary>
    /// Each member's lowercased name is a key into objectList, e.g. P2 becomes "p2".
    /// </summary>
    public enum ID
    {
        E1,
        E2,
        E3,
        P1,
        P2,
        P3,
        GRASS,
        SCATTER,
        PART,
        STARTLINE,
        FINISHLINE,
        Q1COLOR,
        Q2COLOR,
        Q3COLOR,
        Q4COLOR,
    };

    public enum ENV
    {
        farm,
        forest,
        alpine,
        beach,
        desert,
    }

    public const string path = "Env/";
    /// <summary>
    /// Suffixes appended to the lowercased ID, so GetMesh(farm, E1) looks up the key "e1_m".
    /// </summary>
    public const string idDiffuse = "_d";
    public const string idMesh = "_m";
    public const string idNormal = "_n";

    public string id;
    public Dictionary<ENV, string> data;

    /// <summary>
    /// The Dictionary indexer throws for a missing ENV in data, but Get checks the id key first.
    /// </summary>
    public static Dictionary<string, EnvData> objectList = new Dictionary<string, EnvData>();

    public static GameObject GetPrefab(ENV env, ID id)
    {
        return Get<GameObject>(env, id.ToString().ToLower());
    }

    public static Mesh GetMesh(ENV env, ID id)
    {
        return Get<Mesh>(env, id.ToString().ToLower() + idMesh);
    }

    public static Texture GetDiffuse(ENV env, ID id)
    {
        return Get<Texture>(env, id.ToString().ToLower() + idDiffuse);
    }

    public static Texture GetNormal(ENV env, ID id)
    {
        return Get<Texture>(env, id.ToString().ToLower() + idNormal);
    }

    public static Color[] GetParticleGroundColor(ENV env)
    {
        Color[] colors = new[]{Color.magenta, Color.magenta};

        // The stored string holds two hex colours separated by '@'; the part before goes to
        // colors[0] and the part after to colors[1].
        ColorUtility.TryParseHtmlString("#" + objectList[ID.PART.ToString().ToLower()].data[env].Split('@')[0], out colors[0]);
        ColorUtility.TryParseHtmlString("#" + objectList[ID.PART.ToString().ToLower()].data[env].Split('@')[1], out colors[1]);

        return colors;
    }

    public static Color GetBackgroundDownColor(ENV env, int index)
    {
        Color color = Color.magenta;

        // Only indexes 1 to 4 select Q1COLOR to Q4COLOR; any other index returns magenta with no
        // lookup.
        switch (index)
        {
            case 1:
                ColorUtility.TryParseHtmlString("#" + objectList[ID.Q1COLOR.ToString().ToLower()].data[env], out color);
                break;
            case 2:
                ColorUtility.TryParseHtmlString("#" + objectList[ID.Q2COLOR.ToString().ToLower()].data[env], out color);
                break;
            case 3:
                ColorUtility.TryParseHtmlString("#" + objectList[ID.Q3COLOR.ToString().ToLower()].data[env], out color);
                break;
            case 4:
                ColorUtility.TryParseHtmlString("#" + objectList[ID.Q4COLOR.ToString().ToLower()].data[env], out color);
                break;
        }

        return color;
    }

    public static GameObject GetStartLine(ENV env)
    {
        return Get<GameObject>(env, ID.STARTLINE.ToString().ToLower());
    }

    public static GameObject GetFinishLine(ENV env)
    {
        return Get<GameObject>(env, ID.FINISHLINE.ToString().ToLower());
    }

    public static T Get<T>(ENV env, string id) where T : UnityEngine.Object
    {
        // An unknown id or an empty name for this ENV returns null without logging, so only a
        // failed load is reported.
        if (!objectList.ContainsKey(id))
            return (T)(object)null;

        if (string.IsNullOrEmpty(objectList[id].data[env]))
            return (T)(object)null;

        T asset = Resources.Load<T>(path + objectList[id].data[env]);

        if (asset == null)
            asset = AssetBundles.AssetBundleManager.GetAsset<T>("env", objectList[id].data[env], true);

        if (asset == null)
            Debug.LogError("[ENV DATA] Couldn't load asset " + typeof(T) + " at " + path + objectList[id].data[env]);

        return asset;
    }
}
