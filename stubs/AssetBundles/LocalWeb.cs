// Stand-in for the web the game reads through WWW: Google Cloud Storage (the asset-bundle bucket listing and its
// objects) and avatar pictures. Answered from the data/ folder next to the program; nothing reaches the network.
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json;

namespace AssetBundles
{
	public static class LocalWeb
	{
		/// <summary>data/ next to the program: title data, catalog and the asset bundles.</summary>
		public static string DataFolder => Path.Combine(AppContext.BaseDirectory, "data");
		public static string BundleFolder => Path.Combine(DataFolder, "bundles");

		/// <summary>For tests: a GET of a URL holding this text fails, as with no network.</summary>
		public static string Failing;

		/// <summary>The answer to a GET of this URL, or null and an error.</summary>
		public static byte[] Get(string url, out string error)
		{
			error = null;
			if (string.IsNullOrEmpty(url)) { error = "empty URL"; return null; }
			if (Failing != null && url.Contains(Failing)) { error = "Cannot connect to destination host"; return null; }
			Uri uri;
			if (!Uri.TryCreate(url, UriKind.Absolute, out uri)) { error = "Malformed URL"; return null; }
			if (uri.IsFile)
			{
				if (File.Exists(uri.LocalPath)) return File.ReadAllBytes(uri.LocalPath);
				error = "404 Not Found";
				return null;
			}
			// Bucket listing: https://www.googleapis.com/storage/v1/b/<bucket>/o?key=..&prefix=<folder>/<name>
			if (uri.Host == "www.googleapis.com" && uri.AbsolutePath.StartsWith("/storage/v1/b/") && uri.AbsolutePath.EndsWith("/o"))
				return Encoding.UTF8.GetBytes(Listing(Query(uri, "prefix")));
			string file = Path.GetFileName(uri.AbsolutePath).ToLowerInvariant();
			if (file.EndsWith(".jpg") || file.EndsWith(".jpeg") || file.EndsWith(".png") || uri.Host.Contains("facebook"))
				return UnityEngine.Texture2D.BlankPng(128, 128);
			error = "Cannot resolve destination host (" + uri.Host + ")";
			return null;
		}

		static string Query(Uri uri, string key)
		{
			foreach (var part in uri.Query.TrimStart('?').Split('&'))
			{
				int eq = part.IndexOf('=');
				if (eq > 0 && part.Substring(0, eq) == key) return Uri.UnescapeDataString(part.Substring(eq + 1));
			}
			return "";
		}

		/// <summary>The objects of data/bundles whose name starts with the prefix, as the storage JSON API lists them.</summary>
		static string Listing(string prefix)
		{
			var items = !Directory.Exists(BundleFolder) ? new object[0] :
				Directory.GetFiles(BundleFolder, "*", SearchOption.AllDirectories)
				.Select(f => Path.GetRelativePath(BundleFolder, f).Replace('\\', '/'))
				.Where(n => n.StartsWith(prefix)).OrderBy(n => n)
				.Select(n => (object)new { kind = "storage#object", name = n, mediaLink = new Uri(Path.Combine(BundleFolder, n)).AbsoluteUri })
				.ToArray();
			if (items.Length == 0) return JsonSerializer.Serialize(new { kind = "storage#objects" });
			return JsonSerializer.Serialize(new { kind = "storage#objects", items });
		}
	}
}
