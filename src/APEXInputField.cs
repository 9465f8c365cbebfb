using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The interface's input field as a whole: its field, on the same object.
/// </summary>
public class APEXInputField : MonoBehaviour
{
	public InputField inputField
	{
		get { return GetComponent<InputField>(); }
	}
}
