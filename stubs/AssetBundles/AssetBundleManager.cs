// Stand-in for the game's asset-bundle manager (namespace AssetBundles, built on Unity's AssetBundleManager sample):
// keeps the listing links, download errors, the manifest and the loaded bundles; GetAsset gives blank art by name
// (UnityEngine.Placeholder) and null for a TextAsset or GameObject no loaded bundle holds.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace AssetBundles
{
	public static class Utility
	{
		public static string GetPlatformName() => "Android";
	}

	public static class AssetBundleManager
	{
		public static string BundleShopSprite = "shopsprite", BundleArenaSprite = "arenasprite", BundleSprite = "sprites", BundleLocalization = "localization";

		static readonly Dictionary<string, List<string>> s_URLMatches = new Dictionary<string, List<string>>();
		static readonly Dictionary<string, AssetBundle> s_Loaded = new Dictionary<string, AssetBundle>();
		static AssetBundleManifest s_Manifest;

		/// <summary>Where the platform's bundles are listed: the source URL plus the platform folder.</summary>
		public static string BaseDownloadingURL { get; private set; }
		public static readonly Dictionary<string, string> DownloadingErrors = new Dictionary<string, string>();

		public static void SetSourceAssetBundleURL(string absolutePath) => BaseDownloadingURL = absolutePath + Utility.GetPlatformName() + "/";

		/// <summary>True once a download link was registered for the URL.</summary>
		public static bool HasURLMatch(string url) => s_URLMatches.ContainsKey(url);

		public static void AddURLMatch(string url, string mediaLink)
		{
			if (!s_URLMatches.TryGetValue(url, out var links)) s_URLMatches[url] = links = new List<string>();
			if (!links.Contains(mediaLink)) links.Add(mediaLink);
		}

		public static void AddDownloadingError(string url, string error)
		{
			DownloadingErrors[url] = error;
			Debug.LogError("[ASSET BUNDLE MANAGER] " + error);
		}

		/// <summary>Loads the manifest bundle (the one named after the platform) from the link registered for it.</summary>
		public static IEnumerator Initialize()
		{
			string url = BaseDownloadingURL + Utility.GetPlatformName();
			if (!s_URLMatches.TryGetValue(url, out var links))
			{
				Debug.LogError("[ASSET BUNDLE MANAGER] No link for the manifest bundle at " + url);
				yield break;
			}
			var download = new WWW(links[0]);
			yield return download;
			if (!string.IsNullOrEmpty(download.error)) { AddDownloadingError(url, download.error); yield break; }
			AddLoadedAssetBundle(Utility.GetPlatformName(), download.assetBundle);
			s_Manifest = download.assetBundle.LoadAsset<AssetBundleManifest>("AssetBundleManifest");
		}

		public static Hash128 GetHash128FromManifest(string bundleName) => s_Manifest != null ? s_Manifest.GetAssetBundleHash(bundleName) : default(Hash128);

		public static void AddLoadedAssetBundle(string bundleName, AssetBundle bundle)
		{
			if (bundle != null) s_Loaded[bundleName] = bundle;
		}

		public static T GetAsset<T>(string bundleName, string assetName, bool flag = false) where T : Object
		{
			if (bundleName != null && s_Loaded.TryGetValue(bundleName, out var bundle)) return bundle.LoadAsset<T>(assetName);
			return typeof(T) == typeof(TextAsset) ? null : Placeholder.Create<T>(assetName);
		}
	}
}
