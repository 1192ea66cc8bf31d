// Stand-in for Unity's assets (Texture2D, Sprite, Material, Mesh, TextAsset, AudioClip...) and WWW. Art carries its name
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
	public enum FilterMode { Point, Bilinear, Trilinear }
	public enum TextureWrapMode { Repeat, Clamp, Mirror }

	public class Texture : Object
	{
		internal int m_Width = 4, m_Height = 4;
		public virtual int width { get { return m_Width; } set { m_Width = value; } }
		public virtual int height { get { return m_Height; } set { m_Height = value; } }
		public FilterMode filterMode { get; set; }
		public TextureWrapMode wrapMode { get; set; }
	}

	public class Texture2D : Texture
	{
		public TextureFormat format = TextureFormat.RGBA32;
		public Texture2D(int width, int height) { m_Width = width; m_Height = height; }
		public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { this.format = format; }
		public static Texture2D whiteTexture => new Texture2D(4, 4) { name = "white" };
		public static Texture2D blackTexture => new Texture2D(4, 4) { name = "black" };
		public void ReadPixels(Rect source, int destX, int destY) { }
		public void Apply() { }
		public void Apply(bool updateMipmaps) { }
		public void SetPixel(int x, int y, Color color) { }
		public Color GetPixel(int x, int y) => Color.clear;
		public Color[] GetPixels() => new Color[width * height];
		public void SetPixels(Color[] colors) { }
		public bool Resize(int w, int h) { m_Width = w; m_Height = h; return true; }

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
		public byte[] EncodeToJPG() => BlankPng(width, height);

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

	public class RenderTexture : Texture
	{
		public RenderTexture(int width, int height, int depth) { m_Width = width; m_Height = height; }
		public static RenderTexture active { get; set; }
	}

	public class Cubemap : Texture { }

	public sealed class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		public Vector2 pivot { get; private set; }
		public float pixelsPerUnit { get; private set; } = 100f;
		public Bounds bounds => new Bounds(Vector3.zero, new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0));
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => Create(texture, rect, pivot, 100f);
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) =>
			new Sprite { texture = texture, rect = rect, pivot = pivot, pixelsPerUnit = pixelsPerUnit, name = texture != null ? texture.name : "" };
	}

	public class Shader : Object
	{
		public static Shader Find(string name) => new Shader { name = name };
		public static int PropertyToID(string name) => name.GetHashCode();
	}

	public class Material : Object
	{
		readonly Dictionary<string, object> m_Values = new Dictionary<string, object>();
		public Shader shader;
		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source) { shader = source.shader; name = source.name; foreach (var kv in source.m_Values) m_Values[kv.Key] = kv.Value; }
		internal Material() { }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Vector2 mainTextureOffset { get; set; }
		public Vector2 mainTextureScale { get; set; } = Vector2.one;
		public int renderQueue { get; set; }
		public void SetTexture(string n, Texture t) => m_Values[n] = t;
		public Texture GetTexture(string n) => m_Values.TryGetValue(n, out var v) ? v as Texture : null;
		public void SetColor(string n, Color c) => m_Values[n] = c;
		public Color GetColor(string n) => m_Values.TryGetValue(n, out var v) && v is Color c ? c : Color.white;
		public void SetFloat(string n, float f) => m_Values[n] = f;
		public float GetFloat(string n) => m_Values.TryGetValue(n, out var v) && v is float f ? f : 0f;
		public void SetInt(string n, int i) => m_Values[n] = (float)i;
		public void SetVector(string n, Vector4 v) => m_Values[n] = v;
		public bool HasProperty(string n) => true;
		public void EnableKeyword(string k) { }
		public void DisableKeyword(string k) { }
		internal override Object CloneAsset() => new Material(this);
	}

	public sealed class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		public Vector3[] normals = new Vector3[0];
		public Vector2[] uv = new Vector2[0];
		public int[] triangles = new int[0];
		public Color[] colors = new Color[0];
		public Bounds bounds;
		public int subMeshCount = 1;
		public int vertexCount => vertices.Length;
		public void Clear() { vertices = new Vector3[0]; triangles = new int[0]; uv = new Vector2[0]; normals = new Vector3[0]; }
		public void RecalculateBounds() { }
		public void RecalculateNormals() { }
		public void Optimize() { }
		public void CombineMeshes(CombineInstance[] combine) => CombineMeshes(combine, true, true);
		public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes) => CombineMeshes(combine, mergeSubMeshes, true);
		public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes, bool useMatrices, bool hasLightmapData) => CombineMeshes(combine, mergeSubMeshes, useMatrices);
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
		public int subMeshIndex;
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
		public byte[] bytes => m_Bytes;
		public override string ToString() => text;
	}

	public sealed class AudioClip : Object
	{
		public float length => 1f;
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) => new AudioClip { name = name };
	}

	public class Font : Object { }
	public class RuntimeAnimatorController : Object { }
	public class AnimationClip : Object { public float length = 1f; public WrapMode wrapMode; }
	public class Avatar : Object { }

	public struct Hash128
	{
		readonly string m_Text;
		Hash128(string text) { m_Text = text; }
		public static Hash128 Parse(string hashString) => new Hash128(hashString);
		public bool isValid => !string.IsNullOrEmpty(m_Text);
		public override string ToString() => m_Text ?? "00000000000000000000000000000000";
	}

	/// <summary>A bundle read from the local folder the web stand-in answers with: art by name, as blank placeholders.</summary>
	public class AssetBundle : Object
	{
		internal string m_Path;
		public static AssetBundle LoadFromFile(string path) => File.Exists(path) ? new AssetBundle { m_Path = path, name = Path.GetFileName(path) } : null;
		public static AssetBundle LoadFromMemory(byte[] binary) => new AssetBundle();
		public bool Contains(string n) => true;
		public string[] GetAllAssetNames() => new string[0];
		public T LoadAsset<T>(string n) where T : Object => LoadAsset(n, typeof(T)) as T;
		public Object LoadAsset(string n) => LoadAsset(n, typeof(Object));
		public Object LoadAsset(string n, Type type) =>
			type == typeof(TextAsset) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type) ? null : Placeholder.Create(type, n);
		public AssetBundleRequest LoadAssetAsync<T>(string n) where T : Object => LoadAssetAsync(n, typeof(T));
		public AssetBundleRequest LoadAssetAsync(string n, Type type)
		{
			var r = new AssetBundleRequest { m_Asset = LoadAsset(n, type) };
			r.Complete();
			return r;
		}
		public void Unload(bool unloadAllLoadedObjects) { }
	}

	public class AssetBundleRequest : AsyncOperation
	{
		internal Object m_Asset;
		public Object asset => m_Asset;
	}

	public sealed class AssetBundleManifest : Object
	{
		public string[] GetAllAssetBundles() => new string[0];
		public Hash128 GetAssetBundleHash(string bundle) => Hash128.Parse(bundle);
		public string[] GetAllDependencies(string bundle) => new string[0];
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
		public WWW(string url, WWWForm form) : this(url) { }
		public WWW(string url, byte[] postData) : this(url) { }
		public static WWW LoadFromCacheOrDownload(string url, Hash128 hash) => new WWW(url);
		public static WWW LoadFromCacheOrDownload(string url, int version) => new WWW(url);
		public static string EscapeURL(string s) => Uri.EscapeDataString(s);
		public bool isDone => true;
		public float progress => 1f;
		public float uploadProgress => 1f;
		public override bool keepWaiting => false;
		public byte[] bytes => m_Bytes ?? new byte[0];
		public string text => m_Bytes == null ? "" : Encoding.UTF8.GetString(m_Bytes);
		public Dictionary<string, string> responseHeaders => new Dictionary<string, string>();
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

	public class WWWForm
	{
		readonly Dictionary<string, string> m_Fields = new Dictionary<string, string>();
		public void AddField(string fieldName, string value) => m_Fields[fieldName] = value;
		public void AddField(string fieldName, int i) => m_Fields[fieldName] = i.ToString();
		public Dictionary<string, string> headers => new Dictionary<string, string>();
	}

	public static class ScreenCapture
	{
		/// <summary>Writes a blank PNG of the screen's size.</summary>
		public static void CaptureScreenshot(string filename) => CaptureScreenshot(filename, 1);
		public static void CaptureScreenshot(string filename, int superSize)
		{
			string path = Path.IsPathRooted(filename) ? filename : Path.Combine(Application.persistentDataPath, filename);
			File.WriteAllBytes(path, Texture2D.BlankPng(Screen.width * Math.Max(1, superSize), Screen.height * Math.Max(1, superSize)));
		}
		public static Texture2D CaptureScreenshotAsTexture() => new Texture2D(Screen.width, Screen.height);
	}
}
