using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// A handle that moves the object above it with the pointer.
/// </summary>
public class FlexibleDraggableObject : MonoBehaviour, IDragHandler
{
	public void OnDrag(PointerEventData eventData)
	{
		RectTransform target = (RectTransform)transform.parent;
		target.anchoredPosition += eventData.delta;
	}
}
