using System;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// A sticker the player peels off by dragging: the front page follows the drag over the back, and endDrag fires when
/// the drag ends.
/// </summary>
public class CurlEf : MonoBehaviour, IDragHandler, IEndDragHandler
{
	public RectTransform front;
	public RectTransform back;
	public Action endDrag;

	Vector3 frontStart;

	/// <summary>
	/// Lays the front page flat on the back again, ready for a new peel.
	/// </summary>
	public void InitRects()
	{
		front.position = back.position;
		front.eulerAngles = back.eulerAngles;
		front.sizeDelta = back.sizeDelta;
		frontStart = front.position;
	}

	public void OnDrag(PointerEventData eventData)
	{
		front.position += (Vector3)eventData.delta;
	}

	public void OnEndDrag(PointerEventData eventData)
	{
		front.position = frontStart + (Vector3)back.sizeDelta;
		if (endDrag != null)
		{
			endDrag();
		}
	}
}
