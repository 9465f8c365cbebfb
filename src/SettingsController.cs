/// <summary>
/// The user's settings.
/// </summary>
public class SettingsController
{
	public LengthSetting innerWallThickness = new LengthSetting(0.1f);

	/// <summary>
	/// The settings' view, shown with the settings menu.
	/// </summary>
	public UnityEngine.Transform viewTransform
	{
		get { return CameraController.self.newCanvasGr.transform.Find("SettingsView"); }
	}

	public bool isOpen
	{
		get { return viewTransform.gameObject.activeSelf; }
	}

	public void Open()
	{
		viewTransform.gameObject.SetActive(true);
	}

	public void Close()
	{
		viewTransform.gameObject.SetActive(false);
	}
}
