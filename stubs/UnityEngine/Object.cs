// Stand-in for Unity's object model (UnityEngine.Object, GameObject, Component, Behaviour, MonoBehaviour):
// the GameObject/Component tree, lookups, activation with its lifecycle messages, Instantiate as a deep clone,
// Destroy, coroutines and Invoke. No rendering. The frame loop that drives them is Engine.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public class Object
	{
		static int s_NextId = 1;
		[NonSerialized] internal int m_InstanceID = s_NextId++;
		[NonSerialized] internal bool m_Destroyed;
		[NonSerialized] string m_Name = "";

		public virtual string name { get { return m_Name; } set { m_Name = value ?? ""; } }

		public static implicit operator bool(Object o) => !IsNull(o);
		static bool IsNull(Object o) => ReferenceEquals(o, null) || o.m_Destroyed;
		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) => !(a == b);
		public override bool Equals(object o) => o is Object other ? this == other : (o == null && IsNull(this));
		public override int GetHashCode() => m_InstanceID;
		public override string ToString() => name + " (" + GetType().FullName + ")";

		/// <summary>Assets (sprites, materials...) are cloned field by field.</summary>
		internal virtual Object CloneAsset()
		{
			var c = (Object)MemberwiseClone();
			c.m_InstanceID = s_NextId++;
			return c;
		}

		public static void Destroy(Object obj) => Destroy(obj, 0f);
		public static void Destroy(Object obj, float t)
		{
			if (IsNull(obj)) return;
			Engine.ScheduleDestroy(obj, t);
		}
		public static void DestroyImmediate(Object obj) => DestroyImmediate(obj, false);
		/// <summary>
		/// This stub ignores allowDestroyingAssets. Unity refuses to destroy an asset unless it is
		/// true.
		/// </summary>
		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
		{
			if (IsNull(obj)) return;
			Engine.DestroyNow(obj);
		}
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go == null) return;
			if (go.transform.parent != null)
			{
				Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
				return;
			}
			go.MoveToScene(Engine.dontDestroyScene);
		}

		public static T Instantiate<T>(T original) where T : Object => (T)Engine.Clone(original, null, false, null, null);
		public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Engine.Clone(original, parent, false, null, null);
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Engine.Clone(original, null, true, position, rotation);
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)Engine.Clone(original, parent, true, position, rotation);

		public static T FindObjectOfType<T>() where T : Object => Engine.FindAll(typeof(T), false).OfType<T>().FirstOrDefault();
		public static T[] FindObjectsOfType<T>() where T : Object => Engine.FindAll(typeof(T), false).OfType<T>().ToArray();
		public static Object[] FindObjectsOfType(Type type) => Engine.FindAll(type, false).ToArray();
	}

	public sealed class GameObject : Object
	{
		[NonSerialized] internal readonly List<Component> m_Components = new List<Component>();
		[NonSerialized] internal bool m_ActiveSelf = true;
		[NonSerialized] internal bool m_ActiveInHierarchy;
		[NonSerialized] internal Engine.SceneData m_Scene;
		[NonSerialized] internal bool m_Constructing;
		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, true) { }
		internal GameObject(string name, bool placeInScene)
		{
			this.name = name;
			// Every object gets a RectTransform here, where Unity gives a plain Transform. A check
			// for RectTransform therefore succeeds on every object.
			m_Components.Add(new RectTransform { gameObject = this });
			if (placeInScene) Engine.PlaceNewObject(this);
		}

		public GameObject gameObject => this;
		public Transform transform => (Transform)m_Components[0];
		public bool activeSelf => m_ActiveSelf;
		public bool activeInHierarchy => m_ActiveInHierarchy;

		public void SetActive(bool value)
		{
			if (m_Destroyed || m_ActiveSelf == value) return;
			m_ActiveSelf = value;
			Engine.RefreshActive(this);
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(Type type)
		{
			if (type == typeof(Transform) || type == typeof(RectTransform)) return transform;
			var c = (Component)Activator.CreateInstance(type, true);
			c.gameObject = this;
			m_Components.Add(c);
			foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (var rt in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
					if (rt != null && GetComponent(rt) == null) AddComponent(rt);
			Engine.ComponentAdded(c);
			return c;
		}

		internal IEnumerable<Component> Live => m_Components.Where(c => !c.m_Destroyed);
		public T GetComponent<T>() => Live.OfType<T>().FirstOrDefault();
		public Component GetComponent(Type type) => Live.FirstOrDefault(type.IsInstanceOfType);
		public T[] GetComponents<T>() => Live.OfType<T>().ToArray();
		public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
		public T GetComponentInChildren<T>(bool includeInactive) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
		public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			var list = new List<T>();
			Collect(this, includeInactive, list);
			return list.ToArray();
		}
		static void Collect<T>(GameObject go, bool includeInactive, List<T> list)
		{
			if (!includeInactive && !go.m_ActiveSelf) return;
			list.AddRange(go.Live.OfType<T>());
			foreach (var child in go.transform.m_Children.ToArray()) Collect(child.gameObject, includeInactive, list);
		}
		public T GetComponentInParent<T>() => GetComponentsInParent<T>(false).FirstOrDefault();
		public T[] GetComponentsInParent<T>(bool includeInactive = false)
		{
			var list = new List<T>();
			for (Transform t = transform; t != null; t = t.parent)
				if (includeInactive || t.gameObject.m_ActiveInHierarchy) list.AddRange(t.gameObject.Live.OfType<T>());
			return list.ToArray();
		}
		public void SendMessage(string methodName, object value) => SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			foreach (var c in m_Components.OfType<MonoBehaviour>().ToArray())
				received |= Engine.CallMessage(c, methodName, value);
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		internal void MoveToScene(Engine.SceneData scene)
		{
			m_Scene = scene;
			foreach (Transform child in transform.m_Children) child.gameObject.MoveToScene(scene);
			if (transform.parent == null) Engine.RefreshActive(this);
		}

		public static GameObject Find(string name)
		{
			foreach (var root in Engine.LoadedRoots())
			{
				if (!root.m_ActiveInHierarchy) continue;
				if (root.name == name) return root;
				var t = FindActive(root.transform, name);
				if (t != null) return t.gameObject;
			}
			return null;
		}
		static Transform FindActive(Transform t, string name)
		{
			if (name.Contains("/")) { var f = t.Find(name); return f != null && f.gameObject.activeInHierarchy ? f : null; }
			foreach (var c in t.m_Children)
			{
				if (!c.gameObject.m_ActiveInHierarchy) continue;
				if (c.name == name) return c;
				var r = FindActive(c, name);
				if (r != null) return r;
			}
			return null;
		}
	}

	public class Component : Object
	{
		[NonSerialized] public GameObject gameObject;
		public Transform transform => gameObject.transform;
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

		public T GetComponent<T>() => gameObject.GetComponent<T>();
		public T[] GetComponents<T>() => gameObject.GetComponents<T>();
		public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
		public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();
		public T[] GetComponentsInChildren<T>(bool includeInactive) => gameObject.GetComponentsInChildren<T>(includeInactive);
		public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();
		public void SendMessage(string methodName, object value) => gameObject.SendMessage(methodName, value);
	}

	public class Behaviour : Component
	{
		internal bool m_Enabled = true;
		public bool enabled
		{
			get { return m_Enabled; }
			set
			{
				if (m_Enabled == value) return;
				m_Enabled = value;
				Engine.EnabledChanged(this);
			}
		}
		public bool isActiveAndEnabled => m_Enabled && gameObject != null && gameObject.m_ActiveInHierarchy;
	}

	public class MonoBehaviour : Behaviour
	{
		[NonSerialized] internal bool m_Awoken, m_Started, m_OnEnableCalled;
		public bool useGUILayout = true;

		public static void print(object message) => Debug.Log(message);

		public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
		public void StopCoroutine(IEnumerator routine) => Engine.StopCoroutines(this, c => c.root == routine);
		public void StopAllCoroutines() => Engine.StopCoroutines(this, c => true);

		public void Invoke(string methodName, float time) => Engine.AddInvoke(this, methodName, time, -1f);
	}

	/// <summary>A running coroutine: a stack of enumerators and what the top one waits for.</summary>
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator root;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object waitFor;
		internal double resumeAt;
		internal bool done;
	}

	public class YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_Seconds;
		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}
	public sealed class WaitForFixedUpdate : YieldInstruction { }
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current => null;
		public bool MoveNext() => keepWaiting;
		public virtual void Reset() { }
	}

	public class AsyncOperation : YieldInstruction
	{
		internal float m_Progress;
		internal bool m_IsDone;
		internal bool m_AllowSceneActivation = true;
		public bool isDone => m_IsDone;
		public float progress => m_Progress;
		public bool allowSceneActivation { get { return m_AllowSceneActivation; } set { m_AllowSceneActivation = value; } }
		public event Action<AsyncOperation> completed;
		internal void Complete() { m_Progress = 1f; m_IsDone = true; completed?.Invoke(this); }
	}

	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
	[AttributeUsage(AttributeTargets.Field)] public sealed class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
	[AttributeUsage(AttributeTargets.Class)] public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		internal Type m_Type0, m_Type1, m_Type2;
		/// <summary>
		/// This stub has only the one-type constructor, so m_Type1 and m_Type2 stay null. Unity
		/// also has constructors that take two or three types.
		/// </summary>
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
	}
}
