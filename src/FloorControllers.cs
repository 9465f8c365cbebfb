using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Adds a storey on top of the building.
/// </summary>
public class AddFloorController
{
	public void OpenAddFloorScreen()
	{
		Storey top = Storey.lowest;
		int count = 1;
		for (; top.nextAbove != null; top = top.nextAbove)
			count++;
		Storey storey = Storey.Create("Floor " + (count + 1), CameraController.self.building, top.elevation + top.ceilingHeight);
		top.nextAbove = storey;
		Toolbar.levelMenu.PopulateLevelsMenu();
	}
}

/// <summary>
/// The screen that renames and deletes storeys: a row for each, its name to edit and its Delete
/// button.
/// </summary>
public class ManageFloorController
{
	public GameObject view;

	public void OpenManageFloorScreen()
	{
		if (view != null)
			Object.Destroy(view);
		view = new GameObject("ManageFloorView", typeof(RectTransform), typeof(Image));
		view.transform.SetParent(CameraController.self.newCanvasGr.transform, false);
		for (Storey storey = Storey.lowest; storey != null; storey = storey.nextAbove)
		{
			Storey row = storey;
			GameObject name = new GameObject(storey.name, typeof(RectTransform));
			name.transform.SetParent(view.transform, false);
			EInputField field = name.AddComponent<EInputField>();
			field.text = storey.name;
			field.onEndEdit.AddListener(text => Rename(row, text));
			GameObject delete = new GameObject("Delete", typeof(RectTransform), typeof(Image));
			delete.transform.SetParent(name.transform, false);
			delete.AddComponent<APEXButton>().onClick.AddListener(() => Delete(row));
		}
	}

	void Rename(Storey storey, string name)
	{
		storey.name = name;
		Toolbar.levelMenu.PopulateLevelsMenu();
		if (storey == CameraController.self.currentStorey)
			Toolbar.self.SetFloorName();
		OpenManageFloorScreen();
	}

	/// <summary>
	/// Deletes the storey, unless it is the building's only one.
	/// </summary>
	void Delete(Storey storey)
	{
		if (Storey.lowest == storey && storey.nextAbove == null)
			return;
		if (Storey.lowest == storey)
			Storey.lowest = storey.nextAbove;
		for (Storey s = Storey.lowest; s != null; s = s.nextAbove)
		{
			if (s.nextAbove == storey)
				s.nextAbove = storey.nextAbove;
		}
		Object.DestroyImmediate(storey.gameObject);
		if (CameraController.self.currentStorey == null)
			CameraController.self.SetCurrentStorey(Storey.lowest);
		Toolbar.levelMenu.PopulateLevelsMenu();
		OpenManageFloorScreen();
	}
}
