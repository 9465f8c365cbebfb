using UnityEngine;

// The objects that the toolbar's menus start. What they do is part 10; until then each action
// stands with the interim body that DESIGN.md allows.

/// <summary>
/// Starts a new, empty scene.
/// </summary>
public class NewSceneController
{
	public void OnNewSceneClicked()
	{
		throw new System.NotImplementedException("part 10");
	}
}

/// <summary>
/// The screen that adds a storey.
/// </summary>
public class AddFloorController
{
	public void OpenAddFloorScreen()
	{
		throw new System.NotImplementedException("part 10");
	}
}

/// <summary>
/// The screen that renames, orders and removes storeys.
/// </summary>
public class ManageFloorController
{
	public void OpenMangeFloorScreen()
	{
		throw new System.NotImplementedException("part 10");
	}
}

/// <summary>
/// The property's address and its editor, reached from the site menu.
/// </summary>
public class AddressPropertyController
{
	GameObject menuEditItem;

	public void ShowEditAddress()
	{
		throw new System.NotImplementedException("part 10");
	}

	/// <summary>
	/// Keeps the site menu's hidden Edit Address item, to be shown when there is an address.
	/// </summary>
	public void SetMenuEditReference(GameObject item)
	{
		menuEditItem = item;
	}
}

/// <summary>
/// The multiplayer entry of the site menu.
/// </summary>
public static class MultiplayerConnectViewModel
{
	public static void SetupMultiplayerMenuItem(MenuHelper menu, UnityEngine.UI.Canvas canvas)
	{
		menu.AddItem("Multiplayer", null, () => throw new System.NotImplementedException("part 10"));
	}
}

/// <summary>
/// The program's window.
/// </summary>
public class WindowsHelper : MonoBehaviour
{
	public static WindowsHelper self;
	public static event System.Action onWindowSizeChange;

	public void QuitWindow()
	{
		throw new System.NotImplementedException("part 10");
	}

	public void MinimizeWindow()
	{
		throw new System.NotImplementedException("part 10");
	}
}

/// <summary>
/// The panel at the bottom of the screen.
/// </summary>
public class BottomUIController : MonoBehaviour
{
	public void CloseFromAerialState()
	{
		throw new System.NotImplementedException("part 10");
	}
}

/// <summary>
/// The catalogue of objects to place.
/// </summary>
public class POController
{
	public int currentTab { get; private set; }

	public void SetCurrentTab(int tab)
	{
		currentTab = tab;
	}

	public void Show()
	{
		throw new System.NotImplementedException("part 10");
	}

	public void Hide()
	{
		throw new System.NotImplementedException("part 10");
	}
}
