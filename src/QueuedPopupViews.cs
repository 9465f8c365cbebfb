using System.Collections.Generic;

/// <summary>
/// The popups waiting to be shown, one at a time.
/// </summary>
public static class QueuedPopupViews
{
	static readonly LinkedList<PopupUtility.Parameters> waiting = new LinkedList<PopupUtility.Parameters>();

	public static PopupUtility.Parameters current { get; private set; }
	public static void ForceEnableClick(bool enabled)
	{
	}

	public static void Enqueue(PopupUtility.Parameters parameters, bool first)
	{
		if (current == null)
			current = parameters;
		else if (first)
			waiting.AddFirst(parameters);
		else
			waiting.AddLast(parameters);
	}

	/// <summary>
	/// Closes the popup shown and shows the next one waiting.
	/// </summary>
	public static void CloseCurrent()
	{
		current = waiting.Count > 0 ? waiting.First.Value : null;
		if (waiting.Count > 0)
			waiting.RemoveFirst();
	}
}
