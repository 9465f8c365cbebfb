/// <summary>
/// The codes of the program's modes that CameraController.modeStatus holds.
/// </summary>
public enum CModes
{
	aerial = 0,
	twodeeit = 1,
	walkthrough = 2,
	preview = 4,
	area = 5
}
