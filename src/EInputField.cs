/// <summary>
/// The interface's text input field.
/// </summary>
public class EInputField : UnityEngine.UI.InputField
{
}
