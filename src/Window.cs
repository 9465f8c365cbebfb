using UnityEngine;

/// <summary>
/// The window in an opening: its sashes, as many as fit the opening's width.
/// </summary>
public class Window : MonoBehaviour
{
	const float MAX_SASH_WIDTH = 1.2f;

	public Opening opening;
	public int sashCount = 1;

	/// <summary>
	/// Takes the sashes from the opening's width.
	/// </summary>
	public void UpdatesPanelData()
	{
		sashCount = Mathf.Max(1, Mathf.CeilToInt(opening.ArcWidth() / MAX_SASH_WIDTH));
	}
}
