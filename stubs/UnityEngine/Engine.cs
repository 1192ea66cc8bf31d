// Stand-in for the Unity player loop. Not part of Unity's API: this is the side the host (host/) and the tests drive.
// It keeps the loaded scenes and their objects, runs the lifecycle (Awake and OnEnable when an object goes live, Start
// before its first Update, FixedUpdate, Update, LateUpdate, OnDisable, OnDestroy), coroutines, Invoke, delayed
// Destroy and scene loads from a registry of scene builders. One frame is 1/50 s of game time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		public const float FrameTime = 0.02f;

		internal sealed class SceneData
		{
			public string name;
			public int handle, buildIndex;
			public bool loaded;
			public SceneManagement.Scene ToScene() => new SceneManagement.Scene(this);
		}

		sealed class Invocation { public MonoBehaviour target; public string method; public double at; public float repeat; }
		sealed class PendingLoad { public string name; public AsyncOperation op; public int framesLeft; }

		static readonly Dictionary<string, Action> s_SceneBuilders = new Dictionary<string, Action>();
		static readonly List<string> s_SceneOrder = new List<string>();
		static readonly Dictionary<string, Func<GameObject>> s_Prefabs = new Dictionary<string, Func<GameObject>>();
		static readonly Dictionary<string, GameObject> s_PrefabCache = new Dictionary<string, GameObject>();
		internal static readonly SceneData dontDestroyScene = new SceneData { name = "DontDestroyOnLoad", handle = -1, buildIndex = -1, loaded = true };
		internal static SceneData activeScene;
		static SceneData s_BuildTarget;
		static int s_SceneHandles;
		static int s_PrefabDepth;

		static readonly List<GameObject> s_Roots = new List<GameObject>();
		static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
		static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
		static readonly List<Invocation> s_Invokes = new List<Invocation>();
		static readonly List<(Object obj, double at)> s_ToDestroy = new List<(Object, double)>();
		static readonly Queue<Action> s_Posted = new Queue<Action>();
		static readonly List<PendingLoad> s_Loads = new List<PendingLoad>();
		static double s_FixedAccumulator;
		internal static bool inFixedUpdate;

		/// <summary>Set by Application.Quit.</summary>
		public static bool QuitRequested { get; internal set; }

		// ---------------------------------------------------------------- host side

		/// <summary>Adds a scene the game can load by name; the builder creates its objects.</summary>
		public static void RegisterScene(string name, Action build)
		{
			if (!s_SceneBuilders.ContainsKey(name)) s_SceneOrder.Add(name);
			s_SceneBuilders[name] = build;
		}

		/// <summary>Adds a prefab that Resources.Load finds by path; built once, outside every scene.</summary>
		public static void RegisterResource(string path, Func<GameObject> build)
		{
			s_Prefabs[path] = build;
			s_PrefabCache.Remove(path);
		}

		internal static GameObject LoadPrefab(string path)
		{
			if (s_PrefabCache.TryGetValue(path, out var go) && go != null) return go;
			if (!s_Prefabs.TryGetValue(path, out var build)) return null;
			go = BuildPrefab(build);
			s_PrefabCache[path] = go;
			return go;
		}

		/// <summary>Builds objects outside every scene: a prefab that Instantiate clones. No lifecycle runs on it.</summary>
		public static GameObject BuildPrefab(Func<GameObject> build)
		{
			s_PrefabDepth++;
			try { return build(); }
			finally { s_PrefabDepth--; }
		}

		/// <summary>Loads the first scene at once, as the player does at start.</summary>
		public static void Boot(string firstScene)
		{
			if (!HasScene(firstScene)) { Debug.LogError("No scene '" + firstScene + "' is registered."); return; }
			DoLoad(firstScene);
		}

		/// <summary>Runs code at the start of the next frame (server answers and the like).</summary>
		public static void Post(Action action) { lock (s_Posted) s_Posted.Enqueue(action); }

		public static void RunFrames(int frames) { for (int i = 0; i < frames && !QuitRequested; i++) Frame(); }
		public static void RunSeconds(float seconds) => RunFrames(Mathf.CeilToInt(seconds / FrameTime - 0.001f));
		/// <summary>Runs frames until the condition holds or the time runs out; true if it held.</summary>
		public static bool RunUntil(Func<bool> condition, float maxSeconds)
		{
			int frames = Mathf.CeilToInt(maxSeconds / FrameTime);
			for (int i = 0; i < frames; i++)
			{
				if (condition()) return true;
				Frame();
			}
			return condition();
		}

		/// <summary>Drops every object, scene, timer and pending call: a fresh player for the next test.</summary>
		public static void Reset()
		{
			foreach (var root in s_Roots.ToArray()) DestroyTree(root);
			s_Roots.Clear(); s_Behaviours.Clear(); s_Coroutines.Clear(); s_Invokes.Clear(); s_ToDestroy.Clear(); s_Loads.Clear();
			lock (s_Posted) s_Posted.Clear();
			s_PrefabCache.Clear();
			activeScene = null;
			QuitRequested = false;
			Time.Reset();
			Input.Reset();
			s_FixedAccumulator = 0;
			SceneManagement.SceneManager.ClearEvents();
			PlayerPrefs.Reload();
		}
		public static SceneManagement.Scene ActiveScene => activeScene?.ToScene() ?? default;

		// ---------------------------------------------------------------- the frame

		public static void Frame()
		{
			Time.BeginFrame();
			ProcessLoads(true);

			Action[] posted;
			lock (s_Posted) { posted = s_Posted.ToArray(); s_Posted.Clear(); }
			foreach (var a in posted) Safe(a);

			s_FixedAccumulator += Time.deltaTime;
			while (s_FixedAccumulator >= Time.fixedDeltaTime - 1e-7 && Time.fixedDeltaTime > 0)
			{
				s_FixedAccumulator -= Time.fixedDeltaTime;
				inFixedUpdate = true;
				Time.fixedTime += Time.fixedDeltaTime;
				CallStarts();
				foreach (var b in LiveBehaviours()) CallLifecycle(b, "FixedUpdate");
				foreach (var body in FindAll(typeof(Rigidbody2D), false).Cast<Rigidbody2D>()) body.Step(Time.fixedDeltaTime);
				foreach (var body in FindAll(typeof(Rigidbody), false).Cast<Rigidbody>()) body.Step(Time.fixedDeltaTime);
				ResumeCoroutines(c => c.waitFor is WaitForFixedUpdate);
				inFixedUpdate = false;
			}

			CallStarts();
			foreach (var b in LiveBehaviours()) CallLifecycle(b, "Update");
			RunInvokes();
			ResumeCoroutines(IsReady);
			foreach (var b in LiveBehaviours()) CallLifecycle(b, "LateUpdate");
			ProcessLoads(false);
			ResumeCoroutines(c => c.waitFor is WaitForEndOfFrame);
			Input.EndFrame();
			RunDestroys();
		}

		static void CallStarts()
		{
			foreach (var b in s_Behaviours.ToArray())
			{
				if (b.m_Started || !b.isActiveAndEnabled || b.m_Destroyed) continue;
				b.m_Started = true;
				var m = FindMethod(b.GetType(), "Start");
				if (m == null) continue;
				object r = Invoke(b, m, null);
				if (r is IEnumerator e) StartCoroutine(b, e);
			}
		}

		static IEnumerable<MonoBehaviour> LiveBehaviours() =>
			s_Behaviours.ToArray().Where(b => !b.m_Destroyed && b.m_Started && b.isActiveAndEnabled);

		// ---------------------------------------------------------------- messages

		static readonly Dictionary<(Type, string), MethodInfo> s_Methods = new Dictionary<(Type, string), MethodInfo>();

		/// <summary>The method Unity would call by this name: declared on the type or a base, any visibility.</summary>
		public static MethodInfo FindMethod(Type type, string name)
		{
			if (s_Methods.TryGetValue((type, name), out var m)) return m;
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.Where(x => x.Name == name && x.GetParameters().Length <= 1 && !x.IsGenericMethodDefinition)
					.OrderBy(x => x.GetParameters().Length).FirstOrDefault();
				if (m != null) break;
			}
			s_Methods[(type, name)] = m;
			return m;
		}

		static void CallLifecycle(MonoBehaviour b, string name)
		{
			if (b.m_Destroyed) return;
			var m = FindMethod(b.GetType(), name);
			if (m != null && m.GetParameters().Length == 0) Invoke(b, m, null);
		}

		internal static bool CallMessage(MonoBehaviour b, string name, object value)
		{
			var m = FindMethod(b.GetType(), name);
			if (m == null) return false;
			Invoke(b, m, m.GetParameters().Length == 0 ? null : new[] { value });
			return true;
		}

		static object Invoke(object target, MethodInfo m, object[] args)
		{
			try { return m.Invoke(m.IsStatic ? null : target, args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
			catch (Exception e) { Debug.LogException(e); }
			return null;
		}

		static void Safe(Action a)
		{
			try { a(); }
			catch (Exception e) { Debug.LogException(e); }
		}

		// ---------------------------------------------------------------- objects going live

		internal static void PlaceNewObject(GameObject go)
		{
			if (s_PrefabDepth > 0) return;
			// Unity always has a scene open; here one named Untitled is made for objects created
			// before the first load.
			if (activeScene == null && s_BuildTarget == null)
			{
				activeScene = new SceneData { name = "Untitled", handle = ++s_SceneHandles, loaded = true };
			}
			go.m_Scene = s_BuildTarget ?? activeScene;
			s_Roots.Add(go);
			RefreshActive(go);
		}

		internal static bool IsLive(GameObject go) => go.m_Scene != null && go.m_Scene.loaded && !go.m_Constructing && !go.m_Destroyed;

		internal static void ParentChanged(GameObject go, GameObject newParent)
		{
			if (newParent == null)
			{
				if (!s_Roots.Contains(go) && go.m_Scene != null) s_Roots.Add(go);
			}
			else
			{
				s_Roots.Remove(go);
				if (go.m_Scene != newParent.m_Scene) SetSceneRecursive(go, newParent.m_Scene);
			}
			RefreshActive(go);
		}

		static void SetSceneRecursive(GameObject go, SceneData scene)
		{
			go.m_Scene = scene;
			foreach (var c in go.transform.m_Children) SetSceneRecursive(c.gameObject, scene);
		}

		/// <summary>Brings activeInHierarchy up to date below these objects, then sends Awake, OnEnable and OnDisable:
		/// as in Unity, a whole hierarchy is active before the first of its scripts wakes.</summary>
		internal static void RefreshActive(params GameObject[] roots)
		{
			var changed = new List<(MonoBehaviour mb, bool active)>();
			foreach (var go in roots) CollectActive(go, changed);
			foreach (var (mb, active) in changed)
			{
				if (mb.m_Destroyed || mb.gameObject.m_ActiveInHierarchy != active) continue;
				if (active) WakeAndEnable(mb);
				else DisableBehaviour(mb);
			}
		}

		static void CollectActive(GameObject go, List<(MonoBehaviour, bool)> changed)
		{
			if (go.m_Destroyed) return;
			var parent = go.transform.m_Parent;
			bool active = go.m_ActiveSelf && IsLive(go) && (parent == null || parent.gameObject.m_ActiveInHierarchy);
			if (active != go.m_ActiveInHierarchy)
			{
				go.m_ActiveInHierarchy = active;
				foreach (var mb in go.m_Components.OfType<MonoBehaviour>()) changed.Add((mb, active));
			}
			foreach (var child in go.transform.m_Children) CollectActive(child.gameObject, changed);
		}

		static void WakeAndEnable(MonoBehaviour mb)
		{
			if (!mb.m_Awoken)
			{
				mb.m_Awoken = true;
				s_Behaviours.Add(mb);
				CallLifecycle(mb, "Awake");
			}
			if (mb.m_Enabled && !mb.m_OnEnableCalled && !mb.m_Destroyed && mb.gameObject.m_ActiveInHierarchy)
			{
				mb.m_OnEnableCalled = true;
				CallLifecycle(mb, "OnEnable");
			}
		}

		static void DisableBehaviour(MonoBehaviour mb)
		{
			StopCoroutines(mb, c => true);
			if (mb.m_OnEnableCalled)
			{
				mb.m_OnEnableCalled = false;
				CallLifecycle(mb, "OnDisable");
			}
		}

		internal static void ComponentAdded(Component c)
		{
			if (c is MonoBehaviour mb && c.gameObject.m_ActiveInHierarchy) WakeAndEnable(mb);
		}

		internal static void EnabledChanged(Behaviour b)
		{
			if (!(b is MonoBehaviour mb) || !b.gameObject.m_ActiveInHierarchy) return;
			if (b.m_Enabled) WakeAndEnable(mb);
			else if (mb.m_OnEnableCalled) { mb.m_OnEnableCalled = false; CallLifecycle(mb, "OnDisable"); }
		}

		// ---------------------------------------------------------------- destroy

		internal static void ScheduleDestroy(Object obj, float delay)
		{
			s_ToDestroy.Add((obj, Time.time + delay));
		}

		static void RunDestroys()
		{
			var due = s_ToDestroy.Where(d => d.at <= Time.time + 1e-6).ToList();
			foreach (var d in due) s_ToDestroy.Remove(d);
			foreach (var d in due) DestroyNow(d.obj);
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj.m_Destroyed) return;
			if (obj is GameObject go) DestroyTree(go);
			else if (obj is Component c)
			{
				if (c is Transform) { DestroyTree(c.gameObject); return; }
				DestroyComponent(c);
				c.gameObject.m_Components.Remove(c);
			}
			else obj.m_Destroyed = true;
		}

		static void DestroyTree(GameObject go)
		{
			if (go.m_Destroyed) return;
			foreach (var child in go.transform.m_Children.ToArray()) DestroyTree(child.gameObject);
			foreach (var c in go.m_Components.ToArray()) DestroyComponent(c);
			go.m_Destroyed = true;
			go.m_ActiveInHierarchy = false;
			go.transform.m_Parent?.m_Children.Remove(go.transform);
			s_Roots.Remove(go);
		}

		static void DestroyComponent(Component c)
		{
			if (c.m_Destroyed) return;
			if (c is MonoBehaviour mb)
			{
				if (mb.m_OnEnableCalled) DisableBehaviour(mb);
				StopCoroutines(mb, x => true);
				s_Invokes.RemoveAll(i => i.target == mb);
				if (mb.m_Awoken) CallLifecycle(mb, "OnDestroy");
				s_Behaviours.Remove(mb);
			}
			c.m_Destroyed = true;
		}

		// ---------------------------------------------------------------- lookups

		internal static IEnumerable<GameObject> LoadedRoots() => s_Roots.Where(r => !r.m_Destroyed && r.m_Scene != null && r.m_Scene.loaded).ToArray();

		internal static IEnumerable<GameObject> AllLoadedObjects()
		{
			foreach (var root in LoadedRoots())
				foreach (var go in Walk(root)) yield return go;
		}

		static IEnumerable<GameObject> Walk(GameObject go)
		{
			yield return go;
			foreach (var c in go.transform.m_Children.ToArray())
				foreach (var x in Walk(c.gameObject)) yield return x;
		}

		internal static IEnumerable<Object> FindAll(Type type, bool includeInactive)
		{
			var list = new List<Object>();
			foreach (var go in AllLoadedObjects())
			{
				if (!includeInactive && !go.m_ActiveInHierarchy) continue;
				if (type.IsInstanceOfType(go)) list.Add(go);
				foreach (var c in go.m_Components)
					if (!c.m_Destroyed && type.IsInstanceOfType(c) && (includeInactive || !(c is Behaviour b) || b.enabled)) list.Add(c);
			}
			return list;
		}

		/// <summary>Root objects of the loaded scenes, the persistent ones included.</summary>
		public static GameObject[] Roots => LoadedRoots().ToArray();

		// ---------------------------------------------------------------- scenes

		internal static bool HasScene(string name) => s_SceneBuilders.ContainsKey(name);
		internal static int BuildIndexOf(string name) => s_SceneOrder.IndexOf(name);

		internal static AsyncOperation RequestLoad(string name, bool async)
		{
			if (!HasScene(name))
			{
				Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
				return null;
			}
			var op = new AsyncOperation();
			// An async load takes a fixed three frames before it can activate, whatever the
			// scene's size; a plain load runs at the start of the next frame.
			s_Loads.Add(new PendingLoad { name = name, op = op, framesLeft = async ? 3 : 0 });
			return op;
		}

		static void ProcessLoads(bool frameStart)
		{
			foreach (var load in s_Loads.ToArray())
			{
				if (load.framesLeft > 0)
				{
					if (frameStart) continue;
					load.framesLeft--;
					// Progress climbs 0.3, 0.6, 0.9 over the three frames and holds at 0.9 until
					// activation is allowed.
					load.op.m_Progress = Mathf.Min(0.9f, 0.9f * (1f - load.framesLeft / 3f));
					continue;
				}
				if (!frameStart) continue;
				if (!load.op.allowSceneActivation) { load.op.m_Progress = 0.9f; continue; }
				s_Loads.Remove(load);
				DoLoad(load.name);
				load.op.Complete();
			}
		}

		static void DoLoad(string name)
		{
			var old = activeScene;
			if (old != null)
			{
				foreach (var root in s_Roots.ToArray())
					if (root.m_Scene == old) DestroyTree(root);
				old.loaded = false;
			}
			s_ToDestroy.RemoveAll(d => d.obj.m_Destroyed);
			var scene = new SceneData { name = name, handle = ++s_SceneHandles, buildIndex = BuildIndexOf(name) };
			activeScene = scene;
			s_BuildTarget = scene;
			try { s_SceneBuilders[name](); }
			catch (Exception e) { Debug.LogException(e); }
			finally { s_BuildTarget = null; }
			scene.loaded = true;
			Time.timeSinceLevelLoadStart = Time.time;
			RefreshActive(s_Roots.Where(r => r.m_Scene == scene).ToArray());
			Safe(() => SceneManagement.SceneManager.RaiseLoaded(old?.ToScene() ?? default, scene.ToScene()));
		}

		// ---------------------------------------------------------------- coroutines

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null) return null;
			if (!owner.gameObject.m_ActiveInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var c = new Coroutine { owner = owner, root = routine };
			c.stack.Push(routine);
			s_Coroutines.Add(c);
			Advance(c);
			return c;
		}

		internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
		{
			foreach (var c in s_Coroutines.ToArray())
				if (c.owner == owner && which(c)) { c.done = true; s_Coroutines.Remove(c); }
		}

		static bool IsReady(Coroutine c)
		{
			switch (c.waitFor)
			{
				case null: return true;
				case WaitForSeconds _: return Time.time >= c.resumeAt - 1e-6;
				case WaitForFixedUpdate _: return false;
				case WaitForEndOfFrame _: return false;
				case Coroutine other: return other.done;
				case AsyncOperation op: return op.isDone;
				case IEnumerator e: return !e.MoveNext();
				default: return true;
			}
		}

		static void ResumeCoroutines(Func<Coroutine, bool> ready)
		{
			foreach (var c in s_Coroutines.ToArray())
			{
				if (c.done || c.owner.m_Destroyed) continue;
				if (ready(c)) Advance(c);
			}
		}

		static void Advance(Coroutine c)
		{
			while (c.stack.Count > 0 && !c.done)
			{
				var top = c.stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); Finish(c); return; }
				if (c.done) return;
				if (!more) { c.stack.Pop(); continue; }
				object y = top.Current;
				if (y is IEnumerator nested && !(y is CustomYieldInstruction))
				{
					c.stack.Push(nested);
					continue;
				}
				c.waitFor = y;
				if (y is WaitForSeconds w) c.resumeAt = Time.time + w.m_Seconds;
				return;
			}
			Finish(c);
		}

		static void Finish(Coroutine c)
		{
			c.done = true;
			s_Coroutines.Remove(c);
		}

		// ---------------------------------------------------------------- Invoke

		internal static void AddInvoke(MonoBehaviour target, string method, float delay, float repeat)
		{
			if (FindMethod(target.GetType(), method) == null)
			{
				Debug.LogError("Trying to Invoke method: " + target.GetType().Name + "." + method + " couldn't be called.");
				return;
			}
			s_Invokes.Add(new Invocation { target = target, method = method, at = Time.time + delay, repeat = repeat });
		}

		static void RunInvokes()
		{
			foreach (var inv in s_Invokes.ToArray())
			{
				if (inv.at > Time.time + 1e-6 || !s_Invokes.Contains(inv)) continue;
				if (inv.repeat > 0) inv.at += inv.repeat; else s_Invokes.Remove(inv);
				if (inv.target.m_Destroyed) { s_Invokes.Remove(inv); continue; }
				CallMessage(inv.target, inv.method, null);
			}
		}

		// ---------------------------------------------------------------- Instantiate

		internal static Object Clone(Object original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject srcRoot = original as GameObject ?? (original as Component)?.gameObject;
			if (srcRoot == null) return original.CloneAsset();

			var map = new Dictionary<Object, Object>();
			var created = new List<GameObject>();
			GameObject clone = CloneTree(srcRoot, map, created);
			clone.name = srcRoot.name + "(Clone)";
			foreach (var pair in map.ToArray())
				if (pair.Key is Component src && !(src is Transform)) CopyFields(src, (Component)pair.Value, map);
			foreach (var pair in map.ToArray())
				if (pair.Key is RectTransform srt) CopyFields(srt, (Component)pair.Value, map);

			var t = clone.transform;
			if (parent != null)
			{
				t.m_Parent = parent;
				parent.m_Children.Add(t);
				SetSceneRecursive(clone, parent.gameObject.m_Scene);
				if (worldSpace && !position.HasValue) { t.position = srcRoot.transform.position; t.rotation = srcRoot.transform.rotation; }
			}
			else
			{
				var scene = s_PrefabDepth > 0 ? null : s_BuildTarget ?? activeScene;
				SetSceneRecursive(clone, scene);
				if (scene != null) s_Roots.Add(clone);
			}
			if (position.HasValue) t.position = position.Value;
			if (rotation.HasValue) t.rotation = rotation.Value;
			foreach (var go in created) go.m_Constructing = false;
			RefreshActive(clone);
			return map[original];
		}

		static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map, List<GameObject> created)
		{
			var go = new GameObject(src.name, false) { tag = src.tag, layer = src.layer, m_ActiveSelf = src.m_ActiveSelf, m_Constructing = true };
			created.Add(go);
			map[src] = go;
			var st = src.transform;
			var t = go.transform;
			map[st] = t;
			t.m_LocalPosition = st.m_LocalPosition; t.m_LocalRotation = st.m_LocalRotation; t.m_LocalScale = st.m_LocalScale;
			foreach (var c in src.m_Components)
			{
				if (c is Transform || c.m_Destroyed) continue;
				var copy = (Component)Activator.CreateInstance(c.GetType(), true);
				copy.gameObject = go;
				go.m_Components.Add(copy);
				map[c] = copy;
			}
			foreach (var child in st.m_Children)
			{
				var cc = CloneTree(child.gameObject, map, created);
				cc.transform.m_Parent = t;
				t.m_Children.Add(cc.transform);
			}
			return go;
		}

		static readonly Dictionary<Type, FieldInfo[]> s_Serialized = new Dictionary<Type, FieldInfo[]>();

		/// <summary>The fields Unity would save for this type: public or [SerializeField], not static, readonly or [NonSerialized].
		/// The stand-in's own engine types keep their state in fields too, and those are all copied.</summary>
		public static FieldInfo[] SerializedFields(Type type)
		{
			if (s_Serialized.TryGetValue(type, out var fields)) return fields;
			var list = new List<FieldInfo>();
			for (Type t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
			{
				bool engineType = t.Assembly == typeof(Engine).Assembly;
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsLiteral) continue;
					if (typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
					if (!engineType && !f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) continue;
					if (!engineType && !IsSerializableType(f.FieldType)) continue;
					list.Add(f);
				}
			}
			fields = list.ToArray();
			s_Serialized[type] = fields;
			return fields;
		}

		static bool IsSerializableType(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType());
			if (t.IsGenericType) return t.GetGenericTypeDefinition() == typeof(List<>) && IsSerializableType(t.GetGenericArguments()[0]);
			if (t.IsInterface || t.IsAbstract) return false;
			return t.Assembly == typeof(Engine).Assembly || t.IsDefined(typeof(SerializableAttribute), false);
		}

		static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
		{
			foreach (var f in SerializedFields(src.GetType()))
			{
				if (typeof(Events.UnityEventBase).IsAssignableFrom(f.FieldType))
				{
					var from = (Events.UnityEventBase)f.GetValue(src);
					if (from != null) ((Events.UnityEventBase)f.GetValue(dst))?.CopyPersistent(from, o => o != null && map.TryGetValue(o, out var m) ? m : o);
					continue;
				}
				f.SetValue(dst, CopyValue(f.GetValue(src), map, 0));
			}
		}

		static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
		{
			if (v == null) return null;
			if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
			Type t = v.GetType();
			if (t.IsPrimitive || t.IsEnum || v is string) return v;
			if (v is Array a)
			{
				var copy = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) copy.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
				return copy;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				var list = (IList)Activator.CreateInstance(t);
				foreach (var item in (IList)v) list.Add(CopyValue(item, map, depth + 1));
				return list;
			}
			// A struct is kept as is, so references inside it to objects of the cloned tree still
			// point at the original; Unity remaps those as well.
			if (t.IsValueType || depth > 7) return v;
			if (!IsSerializableType(t)) return v;
			object dst;
			try { dst = Activator.CreateInstance(t, true); }
			catch (MissingMethodException) { dst = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t); }
			foreach (var f in SerializedFields(t)) f.SetValue(dst, CopyValue(f.GetValue(v), map, depth + 1));
			return dst;
		}
	}
}
