/// <summary>
/// A length that the user sets, kept in the base unit, metres.
/// </summary>
public class LengthSetting
{
	float metres;

	public LengthSetting(float metres)
	{
		this.metres = metres;
	}

	public float GetBaseUnitValue()
	{
		return metres;
	}
}
