using Walkthrough2D.Preview;

/// <summary>
/// The disclaimer under the area summary of the preview, shown only in captures.
/// </summary>
public class DisclaimerController
{
	public void Capture(bool show)
	{
		SetupPropertyAreaValues.MonoPropertyAreaUIHandler handler = SetupPropertyAreaValues.MonoPropertyAreaUIHandler.instance;
		if (handler != null)
			handler.disclaimerPanelRect.gameObject.SetActive(show);
	}
}
