// Stand-in for the engine's Selectable with its ColorBlock, and Button, whose click calls its
// listeners.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public struct ColorBlock
	{
		public Color normalColor;
		public Color highlightedColor;
		public Color pressedColor;
		public Color selectedColor;
		public Color disabledColor;
		public float colorMultiplier;
		public float fadeDuration;

		public static ColorBlock defaultColorBlock
		{
			get
			{
				return new ColorBlock
				{
					normalColor = new Color32(255, 255, 255, 255),
					highlightedColor = new Color32(245, 245, 245, 255),
					pressedColor = new Color32(200, 200, 200, 255),
					selectedColor = new Color32(245, 245, 245, 255),
					disabledColor = new Color32(200, 200, 200, 128),
					colorMultiplier = 1f,
					fadeDuration = 0.1f
				};
			}
		}
	}

	public class Selectable : MonoBehaviour
	{
		public bool interactable = true;
		public ColorBlock colors = ColorBlock.defaultColorBlock;

		/// <summary>
		/// Interactable, and no enabled CanvasGroup on it or above it forbids interaction.
		/// </summary>
		internal bool IsInteractable()
		{
			return interactable && CanvasGroup.AllAllow(transform, group => group.interactable);
		}

		internal bool IsActive()
		{
			return enabled && gameObject.activeInHierarchy;
		}
	}

	public class Button : Selectable, IPointerClickHandler
	{
		[Serializable]
		public class ButtonClickedEvent : UnityEvent
		{
		}

		public ButtonClickedEvent onClick = new ButtonClickedEvent();

		/// <summary>
		/// Calls onClick's listeners when the button is active and interactable.
		/// </summary>
		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (IsActive() && IsInteractable())
			{
				onClick.Invoke();
			}
		}
	}
}
