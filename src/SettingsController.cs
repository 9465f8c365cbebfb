/// <summary>
/// The user's settings.
/// </summary>
public class SettingsController
{
	public LengthSetting innerWallThickness = new LengthSetting(0.1f);

	public void Open()
	{
		throw new System.NotImplementedException("part 10");
	}

	public void Close()
	{
		throw new System.NotImplementedException("part 10");
	}
}
