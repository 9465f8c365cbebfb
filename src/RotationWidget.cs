using UnityEngine;

/// <summary>
/// The ring around a placed object that turns it; grabbed while the user turns it.
/// </summary>
public class RotationWidget : MonoBehaviour
{
	public bool isGrabbed { get; private set; }

	public void Grab()
	{
		isGrabbed = true;
	}

	public void Release()
	{
		isGrabbed = false;
	}
}
