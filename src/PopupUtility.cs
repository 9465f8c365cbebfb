using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Popups over the interface, and the loader that blocks it while the program is busy.
/// </summary>
public static class PopupUtility
{
	/// <summary>
	/// What a popup shows.
	/// </summary>
	public class Parameters
	{
	}

	static GameObject loader;

	public static Parameters CreateParameters()
	{
		return new Parameters();
	}

	/// <summary>
	/// Queues the popup; a modal one is shown before those already waiting.
	/// </summary>
	public static void Show(Parameters parameters, bool modal)
	{
		QueuedPopupViews.Enqueue(parameters, modal);
	}

	public static void ShowLoader()
	{
		if (loader == null)
		{
			loader = new GameObject("Loader", typeof(RectTransform));
			loader.transform.SetParent(CameraController.self.newCanvasGr.transform, false);
			loader.AddComponent<Image>();
		}
		loader.SetActive(true);
	}

	public static void HideLoader()
	{
		if (loader != null)
			loader.SetActive(false);
	}
}
