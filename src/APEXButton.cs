using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// How an APEXButton shows its state.
/// </summary>
public enum APEXSelectState
{
	Normal,
	Disabled
}

/// <summary>
/// The interface's button: a button whose icon, text and background take their own colours for
/// each state.
/// </summary>
public class APEXButton : Button
{
	public ColorBlock iconColors = ColorBlock.defaultColorBlock;
	public ColorBlock textColors = ColorBlock.defaultColorBlock;
	public ColorBlock subColors = ColorBlock.defaultColorBlock;
	public APEXSelectState state;
	public bool isPressed;

	public static void AttachIconContent(APEXButton button, ColorBlock colors)
	{
		button.iconColors = colors;
	}

	public static void AttachTextContent(APEXButton button, ColorBlock colors)
	{
		button.textColors = colors;
	}

	public static void AttachSubContent(APEXButton button, ColorBlock colors)
	{
		button.subColors = colors;
	}

	public void ForceStateUpdate()
	{
		ForceStateUpdate(interactable ? APEXSelectState.Normal : APEXSelectState.Disabled);
	}

	public void ForceStateUpdate(APEXSelectState state)
	{
		this.state = state;
	}

	/// <summary>
	/// Colours the button's icons.
	/// </summary>
	public void SetIconColor(Color color)
	{
		foreach (Image icon in GetComponentsInChildren<Image>(true))
		{
			icon.color = color;
		}
	}
}
