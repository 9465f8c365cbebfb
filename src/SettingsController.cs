/// <summary>
/// The user's settings.
/// </summary>
public class SettingsController
{
	public LengthSetting innerWallThickness = new LengthSetting(0.1f);
}
