using UnityEngine;

/// <summary>
/// The keyboard drawn on the screen for touch devices.
/// </summary>
public class OnScreenKeyboard : MonoBehaviour
{
}
