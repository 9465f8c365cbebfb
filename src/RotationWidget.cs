using UnityEngine;

/// <summary>
/// The ring around a placed object that turns it; grabbed while the user turns it.
/// </summary>
public class RotationWidget : MonoBehaviour
{
	public void Grab()
	{
	}

	public void Release()
	{
	}
}
