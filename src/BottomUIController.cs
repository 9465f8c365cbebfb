using UnityEngine;

/// <summary>
/// The panel at the bottom of the screen, closed in the aerial view.
/// </summary>
public class BottomUIController : MonoBehaviour
{
	public GameObject panel;

	public void CloseFromAerialState()
	{
		panel.SetActive(false);
	}
}
