// Stand-in for the engine's ScrollRect: the list scrolls vertically by drags and the wheel over
// the height by which its content, the sum of its items' heights, overflows it. Its normalized
// position is 1 at the top and 0 at the bottom. A drag follows the pointer from where it began.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class ScrollRect : MonoBehaviour
	{
		public RectTransform content;
		public RectTransform viewport;
		public bool horizontal = true;
		public bool vertical = true;
		public float scrollSensitivity = 1f;
		Vector2 position = new Vector2(0f, 1f);
		Vector2 dragStart;
		float dragStartPosition;

		public Vector2 normalizedPosition
		{
			get { return position; }
			set
			{
				position = new Vector2(Mathf.Clamp01(value.x), Mathf.Clamp01(value.y));
				if (content != null)
					content.anchoredPosition = new Vector2(content.anchoredPosition.x, (1f - position.y) * overflow);
			}
		}

		public float verticalNormalizedPosition
		{
			get { return normalizedPosition.y; }
			set { normalizedPosition = new Vector2(position.x, value); }
		}

		/// <summary>
		/// How much taller the items are than the list.
		/// </summary>
		float overflow
		{
			get
			{
				float height = 0f;
				foreach (Transform item in content)
				{
					if (item.gameObject.activeSelf && item is RectTransform rect)
						height += rect.sizeDelta.y;
				}
				RectTransform view = viewport != null ? viewport : (RectTransform)transform;
				return Mathf.Max(0f, height - view.sizeDelta.y);
			}
		}

		void ScrollBy(float pixels)
		{
			if (vertical && overflow > 0f)
				verticalNormalizedPosition = position.y - pixels / overflow;
		}

		public void OnBeginDrag(PointerEventData eventData)
		{
			dragStart = eventData.position;
			dragStartPosition = position.y;
		}

		public void OnDrag(PointerEventData eventData)
		{
			if (vertical && overflow > 0f)
				verticalNormalizedPosition = dragStartPosition - (eventData.position.y - dragStart.y) / overflow;
		}

		public void OnEndDrag(PointerEventData eventData)
		{
		}

		public void OnScroll(PointerEventData data)
		{
			ScrollBy(-data.scrollDelta.y * scrollSensitivity);
		}
	}
}
