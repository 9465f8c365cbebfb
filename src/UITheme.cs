/*
 * Holds the interface's colour swatches and icons as static read-only objects, built once when the
 * class is first used. Base colours are wrapped in swatches, and several swatches share one
 * colour. The top-level minimise and maximise simply return the nested Icons entries.
 */
using UnityEngine;

/// <summary>
/// The colours and icons of the interface. The icons are blank placeholders.
/// </summary>
public static class UITheme
{
	public class Swatch
	{
		public readonly Color color;

		public Swatch(Color color)
		{
			this.color = color;
		}
	}

	public class Icon
	{
		/// <summary>
		/// Each Icon builds its own 1×1 texture and a sprite covering it with a centred pivot, so
		/// every icon field holds a separate texture.
		/// </summary>
		public readonly Sprite sprite = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f));
	}

	public static class Colors
	{
		/// <summary>
		/// The handles drawn over the plan.
		/// </summary>
		public static readonly Swatch scene_widgets = new Swatch(new Color(0.2f, 0.6f, 1f, 1f));
	}

	public static class Icons
	{
		public static readonly Icon addfloor = new Icon(), manage_floors = new Icon(), preview = new Icon(), area_mode = new Icon(), sketch = new Icon(),
			aerialview = new Icon(), walkmode = new Icon(), vr = new Icon(), minimise = new Icon(), maximise = new Icon();
	}

	/// <summary>
	/// Static fields initialise in textual order. These base colours must stay above the swatch
	/// fields built from them, or those swatches would take the default colour.
	/// </summary>
	static readonly Color dark = new Color(0.2f, 0.2f, 0.2f, 1f);
	static readonly Color light = new Color(0.95f, 0.95f, 0.95f, 1f);
	static readonly Color focus = new Color(0.2f, 0.6f, 1f, 1f);
	static readonly Color disabled = new Color(0.6f, 0.6f, 0.6f, 1f);

	/// <summary>
	/// Swatches for one role differ only by state. For example, sub_nav_bg and its focus and
	/// disabled variants all use the dark colour, while text and icons switch between light, focus
	/// and disabled.
	/// </summary>
	public static readonly Swatch toolbar_bg_color = new Swatch(dark), btn_bg_normal_color = new Swatch(dark), btn_bg_focus_color = new Swatch(focus), btn_bg_disabled_color = new Swatch(disabled),
		sub_nav_text = new Swatch(light), sub_nav_text_focus = new Swatch(focus), sub_nav_text_disabled = new Swatch(disabled),
		sub_nav_icon = new Swatch(light), sub_nav_icon_focus = new Swatch(focus), sub_nav_icon_disabled = new Swatch(disabled),
		sub_nav_bg = new Swatch(dark), sub_nav_bg_focus = new Swatch(dark), sub_nav_bg_disabled = new Swatch(dark),
		icon_normal_color = new Swatch(light), icon_hover_color = new Swatch(focus), icon_disable_color = new Swatch(disabled);

	public static readonly Icon newIcon = new Icon(), open = new Icon(), icon_edit = new Icon(), save = new Icon(), export = new Icon(),
		close_icon_small = new Icon(), scrollmenuup = new Icon(), scrollmenudown = new Icon();

	/// <summary>
	/// Returns the same object as Icons.minimise, so both names refer to one sprite.
	/// </summary>
	public static Icon minimise
	{
		get { return Icons.minimise; }
	}

	public static Icon maximise
	{
		get { return Icons.maximise; }
	}
}
