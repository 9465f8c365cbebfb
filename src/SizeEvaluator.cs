using System;

/// <summary>
/// Sizes of catalogue items.
/// </summary>
public class SizeEvaluator
{
	/// <summary>
	/// A default size along the three axes.
	/// </summary>
	[Serializable]
	public struct Axes
	{
	}
}
