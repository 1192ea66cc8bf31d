// Stand-in for Unity's runtime services: Time, Input (set by the host), Application, Debug (to the console), PlayerPrefs
// (a file under Application.persistentDataPath), Resources (real files from the game's Resources folder, host-registered
// prefabs, blank placeholders for art), Screen, SystemInfo and SceneManager over the Engine's scene registry.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine.Events;

namespace UnityEngine
{
	public static class Time
	{
		static double s_Time, s_Unscaled, s_Fixed;
		static float s_TimeScale = 1f, s_FixedDelta = Engine.FrameTime;
		internal static double timeSinceLevelLoadStart;
		static int s_FrameCount;
		public static float deltaTime => Engine.inFixedUpdate ? s_FixedDelta : unscaledDeltaTime * s_TimeScale;
		public static float unscaledDeltaTime { get; private set; }
		public static float time => (float)(Engine.inFixedUpdate ? s_Fixed : s_Time);
		public static float fixedTime { get { return (float)s_Fixed; } internal set { s_Fixed = value; } }
		public static float fixedDeltaTime { get { return s_FixedDelta; } set { s_FixedDelta = value; } }
		public static float timeScale
		{
			get { return s_TimeScale; }
			set { if (value < 0) throw new ArgumentException("Time.timeScale can't be negative"); s_TimeScale = value; }
		}
		/// <summary>
		/// Every frame lasts exactly Engine.FrameTime here, unlike Unity, which measures the real
		/// time between frames.
		/// </summary>
		internal static void BeginFrame()
		{
			s_FrameCount++;
			unscaledDeltaTime = Engine.FrameTime;
			s_Unscaled += Engine.FrameTime;
			s_Time += Engine.FrameTime * s_TimeScale;
		}
		internal static void Reset()
		{
			s_Time = s_Unscaled = s_Fixed = timeSinceLevelLoadStart = 0;
			s_TimeScale = 1f; s_FixedDelta = Engine.FrameTime; s_FrameCount = 0; unscaledDeltaTime = 0;
		}
	}

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		UpArrow = 273, DownArrow, RightArrow, LeftArrow, Mouse0 = 323, Mouse1, Mouse2
	}

	/// <summary>Input as the host sets it: the mouse buttons (SetMouseButton); no keyboard.</summary>
	public static class Input
	{
		static readonly HashSet<int> s_Held = new HashSet<int>(), s_Down = new HashSet<int>(), s_Up = new HashSet<int>();
		public static Vector3 mousePosition { get; set; }
		public static bool GetMouseButton(int button) => s_Held.Contains(button);
		public static bool GetMouseButtonDown(int button) => s_Down.Contains(button);
		public static bool GetMouseButtonUp(int button) => s_Up.Contains(button);
		/// <summary>
		/// No key is ever reported down in this stub, unlike Unity, which reports the keyboard.
		/// </summary>
		public static bool GetKeyDown(KeyCode key) => false;

		/// <summary>Host side: press (true) or release (false) a mouse button; Down/Up last one frame.</summary>
		public static void SetMouseButton(int button, bool pressed)
		{
			if (pressed && s_Held.Add(button)) s_Down.Add(button);
			if (!pressed && s_Held.Remove(button)) s_Up.Add(button);
		}
		internal static void EndFrame() { s_Down.Clear(); s_Up.Clear(); }
		internal static void Reset() { s_Held.Clear(); EndFrame(); mousePosition = Vector3.zero; }
	}

	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16 }
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
	public enum SystemLanguage { Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese, Finnish, French, German, Greek, Hebrew, Hugarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown, Hungarian = 18 }
	public enum LogType { Error, Assert, Warning, Log, Exception }

	public static class Application
	{
		static string s_PersistentDataPath;
		public delegate void LogCallback(string condition, string stackTrace, LogType type);
		public static event LogCallback logMessageReceived;

		/// <summary>Where PlayerPrefs and the server stand-in's accounts are kept: $GAME_DATA_DIR, else a folder in the
		/// user's local application data. The host and the tests may point it elsewhere.</summary>
		public static string persistentDataPath
		{
			get
			{
				if (s_PersistentDataPath == null)
				{
					string env = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
					s_PersistentDataPath = !string.IsNullOrEmpty(env) ? env
						: Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "motocross-game");
				}
				Directory.CreateDirectory(s_PersistentDataPath);
				return s_PersistentDataPath;
			}
		}
		/// <summary>Host side: moves persistentDataPath (PlayerPrefs are read again from there).</summary>
		public static void SetPersistentDataPath(string path) { s_PersistentDataPath = path; PlayerPrefs.Reload(); }

		public static string dataPath => AppContext.BaseDirectory.TrimEnd('/', '\\');
		public static string version { get; set; } = "1.0";
		public static string identifier => "com.game.motocross";
		/// <summary>
		/// This stub always reports Android, unlike Unity, which reports the platform actually
		/// running.
		/// </summary>
		public static RuntimePlatform platform => RuntimePlatform.Android;
		public static bool isPlaying => true;
		public static int targetFrameRate { get; set; } = -1;
		public static NetworkReachability internetReachability => NetworkReachability.ReachableViaLocalAreaNetwork;
		public static SystemLanguage systemLanguage => SystemLanguage.English;
		public static readonly List<string> openedUrls = new List<string>();

		public static void OpenURL(string url) { openedUrls.Add(url); Debug.Log("[Application] OpenURL " + url); }
		public static void Quit() => Quit(0);
		public static void Quit(int exitCode)
		{
			if (Engine.QuitRequested) return;
			Debug.Log("[Application] Quit");
			foreach (var b in Object.FindObjectsOfType<MonoBehaviour>()) Engine.CallMessage(b, "OnApplicationQuit", null);
			PlayerPrefs.Save();
			Engine.QuitRequested = true;
		}

		internal static void Log(string message, string stack, LogType type)
		{
			string prefix = type == LogType.Log ? "" : type == LogType.Warning ? "WARNING: " : type == LogType.Exception ? "EXCEPTION: " : "ERROR: ";
			Console.WriteLine(prefix + message + (type == LogType.Exception ? "\n" + stack : ""));
			logMessageReceived?.Invoke(message, stack, type);
		}
	}

	public static class Debug
	{
		public static bool isDebugBuild => false;
		public static void Log(object message) => Application.Log(Str(message), "", LogType.Log);
		public static void LogWarning(object message) => Application.Log(Str(message), "", LogType.Warning);
		public static void LogError(object message) => Application.Log(Str(message), "", LogType.Error);
		public static void LogException(Exception e) => Application.Log(e.GetType().Name + ": " + e.Message, e.StackTrace, LogType.Exception);
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
		static string Str(object o) => o == null ? "Null" : o.ToString();
	}

	/// <summary>Kept in PlayerPrefs.json under Application.persistentDataPath, written on each change.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, JsonElement> s_Values;
		static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

		static Dictionary<string, JsonElement> Values
		{
			get
			{
				if (s_Values != null) return s_Values;
				s_Values = new Dictionary<string, JsonElement>();
				if (File.Exists(FilePath))
				{
					try { s_Values = JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(FilePath)); }
					catch (JsonException) { }
				}
				return s_Values;
			}
		}
		internal static void Reload() { s_Values = null; }
		static void Set(string key, object value)
		{
			Values[key] = JsonSerializer.SerializeToElement(value);
			// Each change is written to disk at once, unlike Unity, which keeps changes in memory
			// until Save or quit.
			Save();
		}
		public static void SetInt(string key, int value) => Set(key, value);
		public static void SetString(string key, string value) => Set(key, value ?? "");
		public static int GetInt(string key, int defaultValue = 0) =>
			Values.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.Number && v.TryGetInt32(out int i) ? i : defaultValue;
		public static string GetString(string key, string defaultValue = "") =>
			Values.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.String ? v.GetString() : defaultValue;
		public static bool HasKey(string key) => Values.ContainsKey(key);
		public static void DeleteAll() { Values.Clear(); Save(); }
		public static void Save() => File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
	}

	public class ResourceRequest : AsyncOperation
	{
		internal Object m_Asset;
		public Object asset => m_Asset;
	}

	public static class Resources
	{
		static readonly Dictionary<(string, Type), Object> s_Loaded = new Dictionary<(string, Type), Object>();

		/// <summary>The game's Resources folder, copied next to the program.</summary>
		public static string Folder => Path.Combine(AppContext.BaseDirectory, "Resources");
		public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
		public static Object Load(string path, Type type)
		{
			if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type) || type == typeof(Object))
			{
				GameObject prefab = Engine.LoadPrefab(path);
				if (prefab != null) return type == typeof(GameObject) || type == typeof(Object) ? prefab : prefab.GetComponent(type);
				if (type != typeof(Object)) return null;
			}
			if (type == typeof(TextAsset) || type == typeof(Object))
			{
				string file = FindFile(path);
				if (file == null) return null;
				if (!s_Loaded.TryGetValue((path, typeof(TextAsset)), out var text))
					s_Loaded[(path, typeof(TextAsset))] = text = new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileName(path) };
				return text;
			}
			// A missing asset gives a blank placeholder here, unlike Unity, which returns null.
			if (!s_Loaded.TryGetValue((path, type), out var art) || art == null)
				s_Loaded[(path, type)] = art = Placeholder.Create(type, Path.GetFileName(path));
			return art;
		}
		public static ResourceRequest LoadAsync<T>(string path) where T : Object => LoadAsync(path, typeof(T));
		public static ResourceRequest LoadAsync(string path, Type type)
		{
			var r = new ResourceRequest { m_Asset = Load(path, type) };
			r.Complete();
			return r;
		}

		static string FindFile(string path)
		{
			string dir = Path.Combine(Folder, Path.GetDirectoryName(path) ?? "");
			if (!Directory.Exists(dir)) return null;
			string name = Path.GetFileName(path);
			return Directory.GetFiles(dir).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == name);
		}
	}

	/// <summary>Blank art: an asset of the asked type that carries only its name.</summary>
	public static class Placeholder
	{
		public static Object Create(Type type, string name)
		{
			Object o;
			if (type == typeof(Sprite) || type == typeof(Object)) o = Sprite.Create(new Texture2D(4, 4) { name = name }, new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f));
			else if (type == typeof(Texture) || type == typeof(Texture2D)) o = new Texture2D(4, 4);
			else if (typeof(Component).IsAssignableFrom(type) || type == typeof(GameObject)) return null;
			else o = (Object)Activator.CreateInstance(type, true);
			o.name = name;
			return o;
		}
		public static T Create<T>(string name) where T : Object => (T)Create(typeof(T), name);
	}

	public static class Screen
	{
		/// <summary>
		/// The screen size is fixed at 1920 by 1080, unlike Unity, which gives the size of the real
		/// window.
		/// </summary>
		public static int width => 1920;
		public static int height => 1080;
	}

	public static class SystemInfo
	{
		/// <summary>A stable id for this machine, kept under persistentDataPath as a device keeps its own.</summary>
		public static string deviceUniqueIdentifier
		{
			get
			{
				string file = Path.Combine(Application.persistentDataPath, "device_id");
				if (!File.Exists(file)) File.WriteAllText(file, Guid.NewGuid().ToString("N"));
				return File.ReadAllText(file).Trim();
			}
		}
	}

	public static class QualitySettings
	{
		public static int vSyncCount { get; set; }
	}

	public static class RenderSettings
	{
		public static Material skybox { get; set; }
	}

	public static class Gizmos
	{
		public static Color color { get; set; }
		public static void DrawCube(Vector3 center, Vector3 size) { }
	}
}

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single, Additive }

	public struct Scene
	{
		readonly Engine.SceneData m_Data;
		internal Scene(Engine.SceneData data) { m_Data = data; }
		public string name => m_Data?.name;
		public int handle => m_Data?.handle ?? 0;
		public bool isLoaded => m_Data != null && m_Data.loaded;
		public bool IsValid() => m_Data != null;
		public GameObject[] GetRootGameObjects() { var d = m_Data; return Engine.Roots.Where(r => r.m_Scene == d).ToArray(); }
		public static bool operator ==(Scene a, Scene b) => a.handle == b.handle;
		public static bool operator !=(Scene a, Scene b) => a.handle != b.handle;
		public override bool Equals(object o) => o is Scene s && s == this;
		public override int GetHashCode() => handle;
	}

	public static class SceneManager
	{
		public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
		public static event UnityAction<Scene> sceneUnloaded;
		public static event UnityAction<Scene, Scene> activeSceneChanged;
		public static Scene GetActiveScene() => Engine.ActiveScene;
		/// <summary>
		/// Only the active scene is looked at, unlike Unity, which searches all loaded scenes.
		/// </summary>
		public static Scene GetSceneByName(string name) => Engine.ActiveScene.name == name ? Engine.ActiveScene : default;

		public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);
		/// <summary>
		/// The mode is ignored and every load replaces the scene, unlike Unity, where Additive
		/// keeps the current scene.
		/// </summary>
		public static void LoadScene(string sceneName, LoadSceneMode mode) => Engine.RequestLoad(sceneName, false);
		public static AsyncOperation LoadSceneAsync(string sceneName) => Engine.RequestLoad(sceneName, true);

		internal static void RaiseLoaded(Scene old, Scene loaded)
		{
			if (old.IsValid()) sceneUnloaded?.Invoke(old);
			activeSceneChanged?.Invoke(old, loaded);
			sceneLoaded?.Invoke(loaded, LoadSceneMode.Single);
		}
		internal static void ClearEvents() { sceneLoaded = null; sceneUnloaded = null; activeSceneChanged = null; }
	}
}
