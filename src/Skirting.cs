/// <summary>
/// A skirting board or architrave along a wall side.
/// </summary>
public class Skirting
{
	public WallSide wallSide;
}
