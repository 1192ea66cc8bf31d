/*
 * Downloads and registers each asset bundle listed under the current platform's folder in a
 * storage bucket. Init must run after Awake has set Singleton; it builds the listing URL and
 * starts Initialize. Initialize registers the media link of the bundle named after the platform
 * through SetURLMatch, lets AssetBundleManager initialize, and then runs LoadAllAssetBundles. That
 * coroutine reads the JSON listing, loads each bundle from cache or the network by its manifest
 * hash, passes it to AssetBundleManager and drives loading bar slot 2. Progress is exposed through
 * AssetBundleProgress and completion through LoadedAsset.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using PlayFab.Json;
using AssetBundles;
using PlayFab.ClientModels;

public class LoadAssetBundles : MonoBehaviour
{
	public static LoadAssetBundles Singleton;

	public static Dictionary<string, float> AssetBundleVersion = new Dictionary<string, float>();

	public static bool LoadedAsset = false;

    public static bool startLoadingAsset = false;

    private static float assetBundleProgress;
	public static float AssetBundleProgress
	{
		get { return assetBundleProgress; }
	}

	public const string AssetBundlesOutputPath = "/AssetBundles/";

	private string bundleRoot;
	private string bundleURL = "https://www.googleapis.com/storage/v1/b/{0}/o?key={1}&prefix=";
	private string bucket = KeyMaster.getAssetBundleBucket;
	private string apikey = KeyMaster.getAssetBundleApiKey;

	/// <summary>
	/// Throws while no instance has run Awake, because Singleton is still null.
	/// </summary>
	public static void Init()
	{
		Singleton._Init();
	}

    private void Awake()
    {
        // Keeps the first instance; any later copy destroys its whole GameObject, so only one
        // loader runs.
        if (Singleton != null)
        {
            Destroy(gameObject);
            return;
        }
        Singleton = this;
    }

    private void _Init()
	{
		// The bucket and key fill in the listing URL, and the trailing "<platform>/" becomes the
		// prefix filter, so the listing returns only that platform's objects.
		bundleRoot = string.Format(bundleURL, bucket, apikey) + AssetBundles.Utility.GetPlatformName() + "/";
        StartCoroutine(Initialize());
    }

    private string HideKey(string text)
    {
        // Masks the API key wherever it appears in logged text; empty text or an empty key returns
        // the text unchanged.
        if (string.IsNullOrEmpty(text) || string.IsNullOrEmpty(apikey))
            return text;
        return text.Replace(apikey, "***");
    }

    // Initialize the downloading url and AssetBundleManifest object.
    IEnumerator Initialize()
    {
        AssetBundleManager.SetSourceAssetBundleURL(Application.dataPath + "/");
        // Removes the platform folder from bundleRoot, so this source URL is the listing root
        // itself.
        AssetBundleManager.SetSourceAssetBundleURL(bundleRoot.Replace(  AssetBundles.Utility.GetPlatformName() + "/" , string.Empty));

        // SetURLMatch appends the platform name to bundleRoot, so it looks for the object named
        // "<platform>/<platform>" and registers its media link before the manager is initialized.
        if (!AssetBundleManager.HasURLMatch(bundleRoot))
        {
            Debug.Log("[LOAD ASSETBUNDLES] Getting assetbundles links from " + HideKey(bundleRoot) + " for platform " + Utility.GetPlatformName());
            yield return StartCoroutine(SetURLMatch(bundleRoot, Utility.GetPlatformName()));
        }
        // A null request means there is nothing to wait for; otherwise the manager's own coroutine
        // runs to the end first.
        var request = AssetBundleManager.Initialize();
        if (request != null)
            yield return StartCoroutine(request);

        yield return StartCoroutine(LoadAllAssetBundles(bundleRoot));
    }

    IEnumerator LoadAllAssetBundles(string url)
    {
        // Polls at each frame end until the listing request finishes.
        WWW download = new WWW(url);

        while (!download.isDone)
        {
            yield return CoroutineOptimization.WaitEndFrame;
        }

        // On failure the error is recorded, a popup is shown and the coroutine ends, so
        // LoadedAsset stays false.
        if (!string.IsNullOrEmpty(download.error))
        {
            AssetBundleManager.AddDownloadingError(url, "Failed downloading urls for asset bundles");
            // Without the listing no bundle loads, so the connection-error popup offers a restart.
            PopUpHandler.ActivatePopup("lbl_title_error_connection", "lbl_message_error_connection", null, "lbl_button_error_connection", PopUpErrorHandler.OnConnectionErrorActionClick, string.Empty);
            yield break;
        }

        if (download.isDone)
        {
            JsonObject deserializedResults = PlayFab.Json.JsonWrapper.DeserializeObject<JsonObject>(download.text);
            // The "items" array is parsed again from its string form; each item has a full object
            // name and a mediaLink download URL.
            JsonArray items = PlayFab.Json.JsonWrapper.DeserializeObject<JsonArray>(deserializedResults["items"].ToString());

            assetBundleProgress = 0;
            Dictionary<string, string> assetsToDownload = new Dictionary<string, string>();
            for (int i = 0; i < items.Count; i++)
            {
                JsonObject item = items[i] as JsonObject;
                // Removing the "<platform>/" prefix leaves the bundle name; an item named only for
                // the folder becomes empty and is skipped.
                string itemName = item["name"].ToString().Replace(Utility.GetPlatformName() + "/", string.Empty);

                if (string.IsNullOrEmpty(itemName))
                {
                    continue;
                }

                string mediaLink = item["mediaLink"].ToString();

                // Skips the platform-named bundle handled by SetURLMatch and every .manifest file.
                // A name listed twice would make Add throw and end the coroutine.
                if (itemName != Utility.GetPlatformName() && itemName.Contains(".manifest") == false)
                {
                    AssetBundleManager.AddURLMatch(url, mediaLink);
                    assetsToDownload.Add(itemName, mediaLink);
                }
            }

            int cnt = 0;
            foreach (KeyValuePair<string, string> kv in assetsToDownload)
            {
                // The manifest hash picks the cached version: an unchanged bundle loads from the
                // cache, and a changed one is downloaded again.
                WWW downloadBundle = WWW.LoadFromCacheOrDownload(kv.Value, AssetBundleManager.GetHash128FromManifest(kv.Key));
                yield return CoroutineOptimization.WaitSeconds05;
				
				bool downloaded = false;	//hide the loadbar after download

				// downloaded becomes true only if the request is still running after the
				// half-second wait, so bundles that finish sooner never redraw the bar. Overall
				// progress counts finished bundles plus the current fraction: with 4 bundles, the
				// third (cnt 2) at 0.5 gives (2 + 0.5) / 4 = 0.625.
				while (!downloadBundle.isDone)
                {
					downloaded = true;
					assetBundleProgress = (cnt + downloadBundle.progress) / (float)assetsToDownload.Count;
                    StartLoading.BarUpdate(2, downloadBundle.progress, kv.Key + " (" + (cnt+1) + " / " + assetsToDownload.Count + ")" );
                    yield return CoroutineOptimization.WaitSeconds02;
                }

				if (downloaded)
					StartLoading.BarUpdate(2, 1, kv.Key + " (" + (cnt + 1) + " / " + assetsToDownload.Count + ")");

				// The manager takes the bundle before the request is disposed; after that,
				// progress moves to the finished count, for example 3 / 4 = 0.75.
				AssetBundleManager.AddLoadedAssetBundle(kv.Key, downloadBundle.assetBundle);
				downloadBundle.Dispose();
                assetBundleProgress = (cnt + 1) / (float)assetsToDownload.Count;

                cnt++;
            }
			
			// Sends a progress of -1 to slot 2 only when the listing had at least one bundle; an
			// empty listing leaves the bar as it was.
			if (assetsToDownload.Count > 0)
				StartLoading.BarUpdate(2, -1, string.Empty);
			

            // Set even when the listing held no bundles, since only a failed listing download
            // returns early.
            LoadedAsset = true;
			yield return CoroutineOptimization.WaitEndFrame;
		}		
    }

    IEnumerator SetURLMatch(string url, string bundleName)
    {
        // url becomes the listing URL plus bundleName, and the match is checked and stored under
        // that same key.
        url += bundleName;
        if (!AssetBundleManager.HasURLMatch(url))
        {
            WWW download = new WWW(url);

            while (!download.isDone)
            {
                yield return CoroutineOptimization.WaitEndFrame;
            }

            // A failed request only records the error, and Initialize goes on without a match.
            if (!string.IsNullOrEmpty(download.error))
            {
                AssetBundleManager.AddDownloadingError(url, string.Format("Failed downloading url match for {0} from {1}: {2}", bundleName, HideKey(download.url), download.error));
            }
            else if (download.isDone)
            {
                JsonObject request = PlayFab.Json.JsonWrapper.DeserializeObject<JsonObject>(download.text);

                // An "error" key is logged but does not stop the search below when "items" is also
                // present.
                if (request.ContainsKey("error"))
                {
					Debug.LogError("[LOAD ASSETBUNDLES] Error downloading Assetbundle JSON:\n" + HideKey(download.url));
					Debug.LogError("[LOAD ASSETBUNDLES] JSON text:\n" + download.text);
                }

                if (request.ContainsKey("items"))
                {
                    JsonArray results = PlayFab.Json.JsonWrapper.DeserializeObject<JsonArray>(request["items"].ToString());
                    for (int i = 0; i < results.Count; i++)
                    {
                        JsonObject jobj = results[i] as JsonObject;
                        // Only the first item whose full name is "<platform>/<bundleName>" is
                        // registered; if none matches, nothing is added and nothing is logged.
                        if (jobj["name"].ToString() == Utility.GetPlatformName() + "/" + bundleName)
                        {
                            AssetBundleManager.AddURLMatch(url, jobj["mediaLink"].ToString());
                            break;
                        }
                    }
                }
                else
                {
                    Debug.LogError("[LOAD ASSETBUNDLES] FATAL ERROR: No items from assetbundles '" + bundleName + "' link: " + HideKey(download.url) + "\ncheck if the files are loaded in the storage.");
                }
            }
        }
    }
}
