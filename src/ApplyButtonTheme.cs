/// <summary>
/// The colours of the interface's controls.
/// </summary>
public static class ApplyButtonTheme
{
	public static void ApplyInputFieldColor(EInputField field)
	{
		field.colors = UnityEngine.UI.ColorBlock.defaultColorBlock;
	}
}
