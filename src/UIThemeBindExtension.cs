using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The theme's colours for the toolbar's parts.
/// </summary>
public static class UIThemeBindExtension
{
	public static Color Get_TOOLBAR_DropdownTextNormal()
	{
		return UITheme.sub_nav_text.color;
	}

	public static Color Get_TOOLBAR_DropdownTextFocus()
	{
		return UITheme.sub_nav_text_focus.color;
	}

	public static void BindToolbarLogo(Image logo)
	{
		logo.color = UITheme.icon_normal_color.color;
	}
}
