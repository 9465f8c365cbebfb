/// <summary>
/// The multiplayer entry of the site menu.
/// </summary>
public static class MultiplayerConnectViewModel
{
	public static void SetupMultiplayerMenuItem(MenuHelper menu, UnityEngine.UI.Canvas canvas)
	{
		menu.AddItem("Multiplayer", null, () =>
		{
			if (!Services.MultiplayerServer.Connect())
				NotificationController.ShowWithInfoIcon("Unable to connect to the multiplayer server.");
		});
	}
}
