/*
 * Keeps the newest instance of this component alive across scene loads and records its object in
 * UtilPlugins.dontDestroyOnLoadObjs.
 */
using UnityEngine;

public class DontDestroyonload : MonoBehaviour
{
    public static DontDestroyonload instnce;
    private void Awake()
    {

        if (instnce == null)
        {
            instnce = this;
            UtilPlugins.dontDestroyOnLoadObjs.Add(this.gameObject);
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            // The earlier instance's whole object is destroyed at once, so the newcomer replaces
            // it.
            DestroyImmediate(instnce.gameObject);
            instnce = this;
            UtilPlugins.dontDestroyOnLoadObjs.Add(this.gameObject);
            DontDestroyOnLoad(gameObject);
        }
    }
}
