using UnityEngine;

/// <summary>
/// Base of the managers that live for the whole run. Instance is the copy in the loaded scenes, or a new one when
/// there is none; it is kept across scene loads and listed with the other persistent objects, so a restart
/// (StartManager.RestartApplication) destroys it and the Start scene brings a fresh copy.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
	static T instance;

	public static T Instance
	{
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType<T>();
				if (instance == null)
				{
					// While restarting the old copies are going away and the Start scene brings its own: no ghost copy.
					if (UtilPlugins.applicationIsRestarting)
					{
						return null;
					}
					instance = new GameObject(typeof(T).Name).AddComponent<T>();
				}
				Keep(instance.gameObject);
			}
			return instance;
		}
	}

	/// <summary>
	/// Only a root object can outlive its scene; a child lives as long as its persistent parent.
	/// </summary>
	static void Keep(GameObject go)
	{
		if (go.transform.parent != null || UtilPlugins.dontDestroyOnLoadObjs.Contains(go))
		{
			return;
		}
		DontDestroyOnLoad(go);
		UtilPlugins.dontDestroyOnLoadObjs.Add(go);
	}
}
