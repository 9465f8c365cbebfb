using UnityEngine;

/// <summary>
/// The catalogue of objects to place: its view, shown with the Place Objects menu, and the tab
/// chosen in it.
/// </summary>
public class POController
{
	public int currentTab { get; private set; }

	public void SetCurrentTab(int tab)
	{
		currentTab = tab;
	}

	GameObject view
	{
		get { return CameraController.self.newCanvasGr.transform.Find("PlaceObjectsView").gameObject; }
	}

	public void Show()
	{
		view.SetActive(true);
	}

	public void Hide()
	{
		view.SetActive(false);
	}
}
