/*
 * Keeps one object alive across scene loads and relays active-scene changes to subscribers. The
 * first instance becomes the static Singleton; later ones destroy themselves. On each change, a
 * scene name different from the last active one fires the change callbacks, plus the main-menu
 * ones when it matches sceneNameMainMenu, while the same name fires the refresh callbacks. Static
 * Add and Remove methods edit those callback lists.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System;

public class CanvasDontDestroyOnLoad : MonoBehaviour
{
    /// <summary>
    /// Seeded with empty delegates, so each can be invoked without a null check even after every
    /// subscriber is removed.
    /// </summary>
    Action onSceneChange = () => { },
        onSceneChangeMainMenu = () => { },
        onSceneRefresh = () => { };

    public string sceneNameMainMenu = "MainMenu";

    // Name of the scene last made active: a reloaded scene has another handle than the one left,
    // and the one left is often no longer valid.
    string sceneNameActive;

    void Awake()
    {
        if (Singleton)
        {
            Destroy(gameObject);
            return;
        }
        Singleton = this;

        UtilPlugins.dontDestroyOnLoadObjs.Add(gameObject);
        DontDestroyOnLoad(this);
        SceneManager.activeSceneChanged += OnSceneCanged;
    }

    void OnSceneCanged(Scene from, Scene to)
    {
        // sceneNameActive starts null, so the first activated scene counts as a change.
        if (to.name != sceneNameActive)
        {
            onSceneChange();
            if (sceneNameMainMenu == to.name)
                onSceneChangeMainMenu();
        }
        else
            onSceneRefresh();
        sceneNameActive = to.name;
    }

    public static CanvasDontDestroyOnLoad Singleton
    {
        get;
        private set;
    }

    /// <summary>
    /// These helpers need Singleton to exist; before an instance wakes, they throw.
    /// </summary>
    public static void OnSceneChangeAdd(Action function)
    {
        Singleton.onSceneChange += function;
    }

    public static void OnSceneChangeRemove(Action function)
    {
        Singleton.onSceneChange -= function;
    }

    public static void OnSceneChangeMainMenuAdd(Action function)
    {
        Singleton.onSceneChangeMainMenu += function;
    }

    public static void OnSceneChangeMainMenuRemove(Action function)
    {
        Singleton.onSceneChangeMainMenu -= function;
    }

    public static void OnSceneRefreshAdd(Action function)
    {
        Singleton.onSceneRefresh += function;
    }

    public static void OnSceneRefreshRemove(Action function)
    {
        Singleton.onSceneRefresh -= function;
    }
}
