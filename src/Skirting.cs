/// <summary>
/// A skirting board or an architrave round an opening: whether it is there, how far it stands
/// out from the wall and how wide its face is.
/// </summary>
public class Skirting
{
	public WallSide wallSide;
	public bool isEnabled = true;
	public float depth = 0.02f;
	public float height = 0.07f;

	public float GetDepth()
	{
		return depth;
	}

	public float GetHeight()
	{
		return height;
	}
}
