using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The catalogue of objects to place: its view, shown with the Place Objects menu, a list of the
/// catalogue's items to drag onto the building, and the item last clicked, waiting to be dropped.
/// </summary>
public class POController
{
	public string dropRequest { get; private set; }

	public void SetCurrentTab(int tab)
	{
	}

	GameObject view
	{
		get { return CameraController.self.newCanvasGr.transform.Find("PlaceObjectsView").gameObject; }
	}

	/// <summary>
	/// Shows the view, with the list made the first time.
	/// </summary>
	public void Show()
	{
		ScrollRect list = view.GetComponent<ScrollRect>();
		if (list.content.childCount == 0)
		{
			foreach (string path in Resources.Load<Catalogue>("Catalogue").paths)
				AddItem(list.content, path);
		}
		view.SetActive(true);
	}

	public void Hide()
	{
		view.SetActive(false);
	}

	/// <summary>
	/// The item clicked waits to be dropped; the release that ends a drag onto the building is no
	/// click.
	/// </summary>
	public void InformOpeningType(string path)
	{
		if (!CameraController.self.isDroppingItem)
			dropRequest = path;
	}

	/// <summary>
	/// Forgets the item waiting to be dropped; whether there was one.
	/// </summary>
	public bool RemoveDropRequest()
	{
		bool pending = dropRequest != null;
		dropRequest = null;
		return pending;
	}

	static void AddItem(Transform list, string path)
	{
		GameObject item = new GameObject(System.IO.Path.GetFileName(path), typeof(RectTransform), typeof(Image));
		item.transform.SetParent(list, false);
		((RectTransform)item.transform).sizeDelta = new Vector2(380f, 100f);
		item.AddComponent<APEXButton>();
		GameObject outline = new GameObject("Outline", typeof(RectTransform));
		outline.transform.SetParent(item.transform, false);
		outline.AddComponent<UnityEngine.UI.Extensions.NicerOutline>().enabled = false;
		DragAndDropUI drag = item.AddComponent<DragAndDropUI>();
		drag.path = path;
		drag.onPointerUp = () =>
		{
			foreach (DragAndDropUI other in list.GetComponentsInChildren<DragAndDropUI>())
				other.isSeleceted = other == drag;
		};
		item.AddComponent<ScrollRectEvent>();
	}
}
