// Stand-in for the engine's event system: the pointer's raycast against the graphics of the
// screen-space canvases, the last drawn first, and the pointer's enter and exit as it moves over
// them, each frame.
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
		public Vector2 scrollDelta;

		public PointerEventData(EventSystem eventSystem)
		{
		}
	}

	public struct RaycastResult
	{
		public GameObject gameObject;
	}

	/// <summary>
	/// A behaviour of the interface.
	/// </summary>
	public class UIBehaviour : MonoBehaviour
	{
	}

	public class EventSystem : MonoBehaviour
	{
		public static EventSystem current { get; private set; }

		readonly HashSet<GameObject> hovered = new HashSet<GameObject>();

		/// <summary>
		/// The objects under the pointer, the one on top and those above it, hear that the pointer
		/// entered them; those it left hear that it exited.
		/// </summary>
		void Update()
		{
			PointerEventData data = new PointerEventData(this) { position = Input.mousePosition };
			List<RaycastResult> results = new List<RaycastResult>();
			RaycastAll(data, results);
			HashSet<GameObject> now = new HashSet<GameObject>();
			for (Transform t = results.Count > 0 ? results[0].gameObject.transform : null; t != null; t = t.parent)
			{
				now.Add(t.gameObject);
			}
			foreach (GameObject left in new List<GameObject>(hovered))
			{
				if (left == null || now.Contains(left))
					continue;
				foreach (IPointerExitHandler handler in left.GetComponents<IPointerExitHandler>())
					handler.OnPointerExit(data);
			}
			foreach (GameObject entered in now)
			{
				if (hovered.Contains(entered))
					continue;
				foreach (IPointerEnterHandler handler in entered.GetComponents<IPointerEnterHandler>())
					handler.OnPointerEnter(data);
			}
			hovered.Clear();
			hovered.UnionWith(now);
		}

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
