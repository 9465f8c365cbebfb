using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Helpers for the interface: the scale of the preview canvas, anchors, and finding objects by
/// name.
/// </summary>
public static class UIHelper
{
	public static CanvasScaler previewCanvasScaler;
	public static float canvasScaleFactor = 1f;
	/// <summary>
	/// Whether the screen's height changed this frame.
	/// </summary>
	public static bool IsHeightChange;

	/// <summary>
	/// The size that the program's canvas is laid out for.
	/// </summary>
	public static float canvasScalerWidth
	{
		get { return CameraController.self.newCanvasGr.GetComponent<CanvasScaler>().referenceResolution.x; }
	}

	public static float canvasScalerHeight
	{
		get { return CameraController.self.newCanvasGr.GetComponent<CanvasScaler>().referenceResolution.y; }
	}

	/// <summary>
	/// The canvas scale: the screen's height to the height that the canvas is laid out for.
	/// </summary>
	public static void Init()
	{
		canvasScaleFactor = previewCanvasScaler == null ? 1f : Screen.height / previewCanvasScaler.referenceResolution.y;
	}

	/// <summary>
	/// Sets the pivot; stretched to all sides, the rectangle takes its parent's size, or the
	/// screen's for a root.
	/// </summary>
	public static void ChangeAnchor(RectTransform rect, Zios.ANCHORS anchor, Vector2 pivot)
	{
		rect.pivot = pivot;
		if (anchor != Zios.ANCHORS.ALLSTRETCH)
			return;
		RectTransform parent = rect.parent as RectTransform;
		rect.sizeDelta = parent != null ? parent.sizeDelta : new Vector2(Screen.width, Screen.height);
		rect.anchoredPosition = Vector2.zero;
	}

	/// <summary>
	/// The component of the first object of that name under the root, active or not.
	/// </summary>
	public static T FindObject<T>(this Transform root, string name) where T : Component
	{
		foreach (Transform t in root.GetComponentsInChildren<Transform>(true))
		{
			if (t.name == name)
				return t.GetComponent<T>();
		}
		return null;
	}

	public static T GetComponentInChildren<T>(this Component root, string childName) where T : Component
	{
		return root.transform.FindObject<T>(childName);
	}
}
