// Stand-in for the engine's event system: the pointer's raycast against the graphics of the
// screen-space canvases, the last drawn first.
using System.Collections.Generic;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
	public class BaseEventData
	{
	}

	public class PointerEventData : BaseEventData
	{
		public Vector2 position;
		public Vector2 delta;
		public Vector2 pressPosition;

		public PointerEventData(EventSystem eventSystem)
		{
		}
	}

	public struct RaycastResult
	{
		public GameObject gameObject;
	}

	public class EventSystem : MonoBehaviour
	{
		public static EventSystem current { get; private set; }

		void OnEnable()
		{
			current = this;
		}

		public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
		{
			raycastResults.Clear();
			foreach (GameObject root in EngineLoop.Roots())
			{
				foreach (GraphicRaycaster raycaster in root.GetComponentsInChildren<GraphicRaycaster>())
				{
					raycaster.Raycast(eventData, raycastResults);
				}
			}
		}

		public bool IsPointerOverGameObject()
		{
			List<RaycastResult> results = new List<RaycastResult>();
			RaycastAll(new PointerEventData(this) { position = Input.mousePosition }, results);
			return results.Count > 0;
		}
	}
}
