using UnityEngine;
using System.Collections.Generic;

public static class UtilPlugins
{
    public static List<GameObject> dontDestroyOnLoadObjs = new List<GameObject>();

    public static bool applicationIsRestarting = false;

    /// <summary>
    /// Deletes the DontDestroyOnLoad objects using a list anche checking if the map/scene has one
    /// </summary>
    public static void DestroyDontDestroyOnLoads()
    {
        // Walks backwards so that removing the current entry does not shift the ones not yet
        // visited. Entries already destroyed are removed without further work.
        for (int i = dontDestroyOnLoadObjs.Count - 1; i >= 0; i--)
		{
			var go = dontDestroyOnLoadObjs [i];
			dontDestroyOnLoadObjs.Remove(go);
			if (go == null) continue;
			Debug.Log("[DestroyDontDestroyOnLoads] Destroyng: " + go.name);
			MonoBehaviour.DestroyImmediate(go);
        }
        Debug.Log("[DestroyDontDestroyOnLoads] DONE!");
    }
}
