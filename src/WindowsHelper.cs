using UnityEngine;

/// <summary>
/// The program's window: full screen or not, and quitting.
/// </summary>
public class WindowsHelper : MonoBehaviour
{
	public static WindowsHelper self;
	public static event System.Action onWindowSizeChange;

	void Awake()
	{
		self = this;
		onWindowSizeChange = null;
	}

	public void QuitWindow()
	{
		Application.Quit();
	}

	/// <summary>
	/// Leaves full screen, or goes back to it.
	/// </summary>
	public void MinimizeWindow()
	{
		Screen.fullScreen = !Screen.fullScreen;
		if (onWindowSizeChange != null)
			onWindowSizeChange();
	}
}
