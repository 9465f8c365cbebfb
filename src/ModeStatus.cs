/// <summary>
/// The mode codes that the toolbar compares CameraController.modeStatus with.
/// </summary>
public static class ModeStatus
{
	public const int WALKTHROUGH = (int)CModes.walkthrough;
}
