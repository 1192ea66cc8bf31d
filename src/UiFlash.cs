/*
 * Keeps one full-screen Image as a static singleton for fades. Color and Active read and set the
 * image directly, while SetAlpha and Lerp move it toward a stored target colour. Each accessor
 * except the Active getter needs an instance that has already woken.
 */
using UnityEngine;
using UnityEngine.UI;

public class UiFlash : MonoBehaviour {

	static UiFlash singleton;

    [SerializeField]
    Image gfx;

    public static Color Color {
        get { return singleton.gfx.color; }
        set { singleton.gfx.color = value; }
    }

    Color colorTarget;
    public static Color ColorTarget {
        get { return singleton.colorTarget; }
        set { singleton.colorTarget = value; }
    }

	public static bool Active {
		get { return singleton ? singleton.gfx.enabled : false; }
		set { if (singleton.gfx.enabled != value) { singleton.gfx.enabled = value; } }
	}

	void Awake() {
        singleton = this;
    }

    public static void SetAlpha(float a) {
        singleton.gfx.color = singleton.colorTarget.ToAlpha(a);
    }
    /// <summary>
    /// Each call moves the colour the given fraction of the way to the target. SceneLoading passes
    /// 20 times the frame time on each frame.
    /// </summary>
    public static void Lerp(float time) {
        singleton.gfx.color = Color.Lerp(singleton.gfx.color, singleton.colorTarget, time);
    }
}
