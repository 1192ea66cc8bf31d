// Stand-in for Unity's assets (Texture2D, Sprite, Material, Mesh, TextAsset...) and WWW. Art carries its name
// and size and nothing to draw; a Texture2D encodes as a blank PNG of its size. WWW answers from AssetBundles.LocalWeb,
// never from the network.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
	public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

	public class Texture : Object
	{
		internal int m_Width = 4, m_Height = 4;
		public virtual int width { get { return m_Width; } set { m_Width = value; } }
		public virtual int height { get { return m_Height; } set { m_Height = value; } }
	}

	public class Texture2D : Texture
	{
		public TextureFormat format = TextureFormat.RGBA32;
		public Texture2D(int width, int height) { m_Width = width; m_Height = height; }
		public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { this.format = format; }
		/// <summary>
		/// Empty here, so no pixels are copied; Unity reads them from the active render target.
		/// </summary>
		public void ReadPixels(Rect source, int destX, int destY) { }
		/// <summary>
		/// Does nothing here; Unity uploads the pixel changes to the GPU.
		/// </summary>
		public void Apply() { }

		/// <summary>Reads the size of a PNG or JPEG; the pixels themselves are not kept.</summary>
		public bool LoadImage(byte[] data)
		{
			if (data == null || data.Length < 24) return false;
			if (data[0] == 0x89 && data[1] == (byte)'P')
			{
				m_Width = BigEndian(data, 16); m_Height = BigEndian(data, 20);
				return true;
			}
			if (data[0] == 0xFF && data[1] == 0xD8)
			{
				for (int i = 2; i + 9 < data.Length;)
				{
					if (data[i] != 0xFF) return false;
					int marker = data[i + 1], len = (data[i + 2] << 8) | data[i + 3];
					if (marker >= 0xC0 && marker <= 0xC2) { m_Height = (data[i + 5] << 8) | data[i + 6]; m_Width = (data[i + 7] << 8) | data[i + 8]; return true; }
					i += 2 + len;
				}
			}
			return false;
		}
		static int BigEndian(byte[] d, int o) => (d[o] << 24) | (d[o + 1] << 16) | (d[o + 2] << 8) | d[o + 3];

		/// <summary>A blank (black, opaque) PNG of the texture's size.</summary>
		public byte[] EncodeToPNG() => BlankPng(width, height);

		public static byte[] BlankPng(int width, int height)
		{
			var raw = new MemoryStream();
			var row = new byte[1 + width * 3];
			for (int y = 0; y < height; y++) raw.Write(row, 0, row.Length);
			byte[] compressed;
			using (var ms = new MemoryStream())
			{
				using (var z = new ZLibStream(ms, CompressionLevel.Optimal, true)) { raw.Position = 0; raw.CopyTo(z); }
				compressed = ms.ToArray();
			}
			var png = new MemoryStream();
			png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);
			var ihdr = new byte[13];
			Put(ihdr, 0, width); Put(ihdr, 4, height);
			ihdr[8] = 8; ihdr[9] = 2;
			Chunk(png, "IHDR", ihdr);
			Chunk(png, "IDAT", compressed);
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}
		static void Put(byte[] b, int o, int v) { b[o] = (byte)(v >> 24); b[o + 1] = (byte)(v >> 16); b[o + 2] = (byte)(v >> 8); b[o + 3] = (byte)v; }
		static void Chunk(Stream s, string type, byte[] data)
		{
			var len = new byte[4]; Put(len, 0, data.Length); s.Write(len, 0, 4);
			var td = new byte[4 + data.Length];
			Encoding.ASCII.GetBytes(type).CopyTo(td, 0); data.CopyTo(td, 4);
			s.Write(td, 0, td.Length);
			var crc = new byte[4]; Put(crc, 0, (int)Crc(td)); s.Write(crc, 0, 4);
		}
		static uint Crc(byte[] data)
		{
			uint c = 0xFFFFFFFF;
			foreach (byte b in data)
			{
				c ^= b;
				for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
			}
			return c ^ 0xFFFFFFFF;
		}
	}

	public sealed class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		public Vector2 pivot { get; private set; }
		public float pixelsPerUnit { get; private set; } = 100f;
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => Create(texture, rect, pivot, 100f);
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) =>
			new Sprite { texture = texture, rect = rect, pivot = pivot, pixelsPerUnit = pixelsPerUnit, name = texture != null ? texture.name : "" };
	}

	public class Shader : Object
	{
	}

	public class Material : Object
	{
		readonly Dictionary<string, object> m_Values = new Dictionary<string, object>();
		public Shader shader;
		public Material(Material source) { shader = source.shader; name = source.name; foreach (var kv in source.m_Values) m_Values[kv.Key] = kv.Value; }
		internal Material() { }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public void SetTexture(string n, Texture t) => m_Values[n] = t;
		public Texture GetTexture(string n) => m_Values.TryGetValue(n, out var v) ? v as Texture : null;
		public void SetColor(string n, Color c) => m_Values[n] = c;
		public Color GetColor(string n) => m_Values.TryGetValue(n, out var v) && v is Color c ? c : Color.white;
		internal override Object CloneAsset() => new Material(this);
	}

	public sealed class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		public Vector3[] normals = new Vector3[0];
		public Vector2[] uv = new Vector2[0];
		public int[] triangles = new int[0];
		public Color[] colors = new Color[0];
		public int subMeshCount = 1;
		public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes, bool useMatrices, bool hasLightmapData) => CombineMeshes(combine, mergeSubMeshes, useMatrices);
		/// <summary>
		/// Only vertices and triangles are merged; Unity also merges normals, UVs and colors, and
		/// keeps sub-meshes apart unless mergeSubMeshes is true.
		/// </summary>
		public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes, bool useMatrices)
		{
			var v = new List<Vector3>();
			var tris = new List<int>();
			foreach (var c in combine)
			{
				if (c.mesh == null) continue;
				int offset = v.Count;
				foreach (var p in c.mesh.vertices) v.Add(useMatrices ? c.transform.MultiplyPoint(p) : p);
				foreach (var t in c.mesh.triangles) tris.Add(t + offset);
			}
			vertices = v.ToArray();
			triangles = tris.ToArray();
		}
	}

	public struct CombineInstance
	{
		public Mesh mesh;
		public Matrix4x4 transform;
	}

	public class TextAsset : Object
	{
		readonly byte[] m_Bytes;
		public TextAsset() : this("") { }
		public TextAsset(string text) { m_Bytes = Encoding.UTF8.GetBytes(text ?? ""); }
		internal TextAsset(byte[] bytes) { m_Bytes = bytes; }
		public string text
		{
			get
			{
				int skip = m_Bytes.Length >= 3 && m_Bytes[0] == 0xEF && m_Bytes[1] == 0xBB && m_Bytes[2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString(m_Bytes, skip, m_Bytes.Length - skip);
			}
		}
		public override string ToString() => text;
	}
	public class AnimationClip : Object { public float length = 1f; }

	public struct Hash128
	{
		readonly string m_Text;
		Hash128(string text) { m_Text = text; }
		public static Hash128 Parse(string hashString) => new Hash128(hashString);
		public override string ToString() => m_Text ?? "00000000000000000000000000000000";
	}

	/// <summary>A bundle read from the local folder the web stand-in answers with: art by name, as blank placeholders.</summary>
	public class AssetBundle : Object
	{
		internal string m_Path;
		public T LoadAsset<T>(string n) where T : Object => LoadAsset(n, typeof(T)) as T;
		/// <summary>
		/// Gives null for text, prefabs and components whatever the bundle holds, where Unity loads
		/// the stored asset.
		/// </summary>
		public Object LoadAsset(string n, Type type) =>
			type == typeof(TextAsset) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type) ? null : Placeholder.Create(type, n);
	}

	public sealed class AssetBundleManifest : Object
	{
		public Hash128 GetAssetBundleHash(string bundle) => Hash128.Parse(bundle);
	}

	/// <summary>Unity's old web request: answered at once by the local web stand-in (AssetBundles.LocalWeb).</summary>
	public class WWW : CustomYieldInstruction, IDisposable
	{
		readonly byte[] m_Bytes;
		public string url { get; }
		public string error { get; }
		public WWW(string url)
		{
			this.url = url;
			string err;
			m_Bytes = AssetBundles.LocalWeb.Get(url, out err);
			error = err;
		}
		/// <summary>
		/// The hash is ignored and nothing is cached, unlike Unity.
		/// </summary>
		public static WWW LoadFromCacheOrDownload(string url, Hash128 hash) => new WWW(url);
		public bool isDone => true;
		public float progress => 1f;
		public override bool keepWaiting => false;
		public string text => m_Bytes == null ? "" : Encoding.UTF8.GetString(m_Bytes);
		public Texture2D texture
		{
			get
			{
				var t = new Texture2D(2, 2) { name = Path.GetFileNameWithoutExtension(new Uri(url, UriKind.RelativeOrAbsolute).IsAbsoluteUri ? new Uri(url).AbsolutePath : url) };
				if (m_Bytes != null && !t.LoadImage(m_Bytes)) { t.m_Width = 8; t.m_Height = 8; }
				return t;
			}
		}
		public AssetBundle assetBundle
		{
			get
			{
				if (m_Bytes == null) return null;
				string path = url.StartsWith("file://") ? new Uri(url).LocalPath : url;
				return new AssetBundle { m_Path = path, name = Path.GetFileName(path) };
			}
		}
		public void Dispose() { }
	}
}
