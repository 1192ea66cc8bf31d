/*
 * A Unity component that gives purchases a static entry point and holds static price tables filled
 * by AndroidStoreManager. Awake records the instance. InitStore must run before Purchase, which
 * calls through instance.Store.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GlobalStoreManager : MonoBehaviour {
	public static GlobalStoreManager instance;
	private static Action _callback;

	public static Dictionary<string,string> storePriceList = new Dictionary<string, string>();
	public static Dictionary<string,float> storePriceOnlyList = new Dictionary<string, float>();
    private static bool IsInitialized = false;

	void Awake(){
		instance = this;
	}

    private AbstractStoreManager Store { get; set; }

    public void InitStore()
    {
		// Creates the store only once. Later calls keep the existing instance.
		if (Store == null) {
			Store = new AndroidStoreManager();
		}
    }
    public static void Purchase(string SKU, Action targetCallback = null)
    {
        instance.Store.Purchase(SKU, targetCallback);
    }
}
