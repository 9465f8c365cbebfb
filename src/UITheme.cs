using UnityEngine;

/// <summary>
/// The colours of the interface.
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

	public static class Colors
	{
		/// <summary>
		/// The handles drawn over the plan.
		/// </summary>
		public static readonly Swatch scene_widgets = new Swatch(new Color(0.2f, 0.6f, 1f, 1f));
	}
}
