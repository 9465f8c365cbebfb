// Stand-in for the engine's UI graphics and canvas: data, and the raycast that finds the graphics
// under a screen point.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Graphic : MonoBehaviour
	{
		public Color color = Color.white;
		public bool raycastTarget = true;
	}

	public class Image : Graphic
	{
		public Sprite sprite;
	}

	public sealed class Canvas : Behaviour
	{
		public Camera worldCamera;
		public RenderMode renderMode;
	}

	public sealed class CanvasScaler : Behaviour
	{
		public Vector2 referenceResolution = new Vector2(800f, 600f);
	}

	public class GraphicRaycaster : MonoBehaviour
	{
		/// <summary>
		/// Adds the active raycast targets of this canvas whose rectangle holds the point, the
		/// last drawn (the last in the hierarchy) first. A target under an enabled CanvasGroup
		/// that does not block raycasts is passed over.
		/// </summary>
		public void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
		{
			Graphic[] graphics = GetComponentsInChildren<Graphic>();
			for (int i = graphics.Length - 1; i >= 0; i--)
			{
				Graphic g = graphics[i];
				if (g.raycastTarget && g.enabled && g.transform is RectTransform rect && CanvasGroup.AllAllow(rect, group => group.blocksRaycasts))
				{
					Rect r = rect.screenRect;
					if (eventData.position.x >= r.xMin && eventData.position.x <= r.xMax && eventData.position.y >= r.yMin && eventData.position.y <= r.yMax)
					{
						resultAppendList.Add(new RaycastResult { gameObject = g.gameObject });
					}
				}
			}
		}
	}
}
