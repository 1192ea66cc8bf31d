// Stand-in for UnityEngine.UI, UnityEngine.Events, UnityEngine.EventSystems and TMPro: widgets that keep what is set
// on them (texts, sprites, fill amounts, slider values) and events that call their listeners. Nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

	/// <summary>Listeners are called in the order added; one that throws is logged and the rest still run.</summary>
	public abstract class UnityEventBase
	{
		protected readonly List<Delegate> m_Listeners = new List<Delegate>();
		readonly List<(Object target, System.Reflection.MethodInfo method)> m_Persistent = new List<(Object, System.Reflection.MethodInfo)>();
		public void RemoveAllListeners() => m_Listeners.Clear();

		/// <summary>A listener as a scene file saves it (what the inspector wires): kept by Instantiate, its target
		/// pointing into the copy.</summary>
		public void AddPersistentListener(Delegate call) => m_Persistent.Add(((Object)call.Target, call.Method));

		internal void CopyPersistent(UnityEventBase source, Func<Object, Object> remap)
		{
			foreach (var (target, method) in source.m_Persistent) m_Persistent.Add((remap(target), method));
		}

		protected void Call(params object[] args)
		{
			foreach (var (target, method) in m_Persistent.ToArray())
			{
				if (target == null) continue;
				try { method.Invoke(target, method.GetParameters().Length == 0 ? null : args); }
				catch (System.Reflection.TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
			}
			foreach (var l in m_Listeners.ToArray())
			{
				try { l.DynamicInvoke(args); }
				catch (System.Reflection.TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
			}
		}
	}
	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call) => m_Listeners.Add(call);
		public void RemoveListener(UnityAction call) => m_Listeners.Remove(call);
		public void Invoke() => Call();
	}
	[Serializable]
	public class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener(UnityAction<T0> call) => m_Listeners.Add(call);
		public void Invoke(T0 arg0) => Call(arg0);
	}
}

namespace UnityEngine.EventSystems
{
	public class UIBehaviour : MonoBehaviour
	{
	}
	public class BaseEventData
	{
		public BaseEventData(EventSystem eventSystem) { }
	}
	public class PointerEventData : BaseEventData
	{
		public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
		public Vector2 position { get; set; }
		public Vector2 delta { get; set; }
	}
	public class EventSystem : UIBehaviour
	{
		public static EventSystem current { get; set; }
	}
	public interface IEventSystemHandler { }
	public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
	public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
	public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
	public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
	public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
}

namespace UnityEngine.UI
{
	public abstract class Graphic : UIBehaviour
	{
		public Color m_Color = Color.white;
		public bool raycastTarget = true;
		public Material m_Material;
		public virtual Color color { get { return m_Color; } set { m_Color = value; } }
		/// <summary>
		/// An unset material gives a new Material here, unlike Unity, which returns the default
		/// material.
		/// </summary>
		public virtual Material material { get { if (m_Material == null) m_Material = new Material(); return m_Material; } set { m_Material = value; } }
		public RectTransform rectTransform => (RectTransform)transform;
		public virtual void SetAllDirty() { }
		public virtual void SetLayoutDirty() { }
		public virtual void SetMaterialDirty() { }
		public virtual void SetVerticesDirty() { }
		public virtual void SetNativeSize() { }
	}
	public abstract class MaskableGraphic : Graphic { public bool maskable = true; }

	public class Text : MaskableGraphic
	{
		[SerializeField] protected string m_Text = "";
		public int fontSize = 14;
		public bool supportRichText = true;
		public int resizeTextMinSize = 10, resizeTextMaxSize = 40;
		public float lineSpacing = 1f;
		public virtual string text { get { return m_Text; } set { m_Text = value ?? ""; } }
	}

	public class Image : MaskableGraphic
	{
		public enum Type { Simple, Sliced, Tiled, Filled }
		public Sprite sprite;
		public Type type;
		public float m_FillAmount = 1f;
		public bool fillClockwise = true, fillCenter = true;
		public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }
	}

	public struct ColorBlock
	{
		public Color normalColor, highlightedColor, pressedColor, selectedColor, disabledColor;
		public float colorMultiplier, fadeDuration;
		public static ColorBlock defaultColorBlock => new ColorBlock { normalColor = Color.white, highlightedColor = Color.white, pressedColor = Color.white, selectedColor = Color.white, disabledColor = Color.gray, colorMultiplier = 1, fadeDuration = 0.1f };
	}

	public class Selectable : UIBehaviour
	{
		public bool m_Interactable = true;
		public ColorBlock colors = ColorBlock.defaultColorBlock;
		public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }
		public bool IsInteractable() => m_Interactable && isActiveAndEnabled;
		public virtual void Select() { }
	}

	/// <summary>onClick runs its listeners when the host clicks the button, as a tap would.</summary>
	public class Button : Selectable, IPointerClickHandler
	{
		[Serializable] public class ButtonClickedEvent : UnityEvent { }
		public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
		/// <summary>
		/// Any pointer button clicks here, unlike Unity, which ignores every button but the left.
		/// </summary>
		public void OnPointerClick(PointerEventData eventData) { if (IsInteractable()) onClick.Invoke(); }
	}

	public class Slider : Selectable
	{
		[Serializable] public class SliderEvent : UnityEvent<float> { }
		public float m_Value, minValue, maxValue = 1f;
		public bool wholeNumbers;
		public SliderEvent onValueChanged { get; set; } = new SliderEvent();
		public float value
		{
			get { return m_Value; }
			set
			{
				float v = Mathf.Clamp(value, minValue, maxValue);
				if (wholeNumbers) v = Mathf.Round(v);
				if (m_Value == v) return;
				m_Value = v;
				onValueChanged.Invoke(v);
			}
		}
	}

	public class ScrollRect : UIBehaviour
	{
		[Serializable] public class ScrollRectEvent : UnityEvent<Vector2> { }
		public bool horizontal = true, vertical = true, inertia = true;
		public float elasticity = 0.1f, decelerationRate = 0.135f, scrollSensitivity = 1f;
		public Vector2 m_NormalizedPosition = new Vector2(0, 1);
		public ScrollRectEvent onValueChanged { get; set; } = new ScrollRectEvent();
		public Vector2 normalizedPosition { get { return m_NormalizedPosition; } set { m_NormalizedPosition = value; onValueChanged.Invoke(value); } }
		public float verticalNormalizedPosition { get { return m_NormalizedPosition.y; } set { normalizedPosition = new Vector2(m_NormalizedPosition.x, value); } }
	}

	public class RectOffset
	{
		public RectOffset() { }
	}

	public abstract class LayoutGroup : UIBehaviour
	{
		public RectOffset padding = new RectOffset();
	}
	public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
	{
		public float spacing;
		public bool childForceExpandWidth = true, childForceExpandHeight = true;
	}
	public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup { }
	public class GridLayoutGroup : LayoutGroup
	{
		public Vector2 cellSize = new Vector2(100, 100);
		public int constraintCount = 2;
	}

	public class BaseMeshEffect : UIBehaviour { }
	public class Shadow : BaseMeshEffect
	{
		public Color effectColor = new Color(0, 0, 0, 0.5f);
		public Vector2 effectDistance = new Vector2(1, -1);
		public bool useGraphicAlpha = true;
	}
}

namespace TMPro
{

	public class TMP_Text : UnityEngine.UI.MaskableGraphic
	{
		public string m_text = "";
		public float fontSize = 36;
		public bool richText = true;
		public virtual string text { get { return m_text; } set { m_text = value ?? ""; } }
	}
	public class TextMeshPro : TMP_Text { }
}
