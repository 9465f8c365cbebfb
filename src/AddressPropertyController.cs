using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The address of the property of the scene, which the site menu edits.
/// </summary>
public class AddressPropertyController
{
	public string address = "";
	GameObject menuEditItem;
	public GameObject view;

	/// <summary>
	/// The editor of the address: a field that keeps what is typed in it.
	/// </summary>
	public void ShowEditAddress()
	{
		view = new GameObject("AddressView", typeof(RectTransform), typeof(Image));
		view.transform.SetParent(CameraController.self.newCanvasGr.transform, false);
		EInputField field = view.AddComponent<EInputField>();
		field.text = address;
		field.onEndEdit.AddListener(text =>
		{
			address = text;
			Object.Destroy(view);
		});
	}

	/// <summary>
	/// Keeps the site menu's Edit Address item, hidden until a scene is open.
	/// </summary>
	public void SetMenuEditReference(GameObject item)
	{
		menuEditItem = item;
	}

	public void OnSceneOpened()
	{
		address = "";
		if (menuEditItem != null)
			menuEditItem.SetActive(true);
	}
}
