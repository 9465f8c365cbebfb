/// <summary>
/// How a wall's curve is given: by the centre of its circle, or by the height of its arc over the
/// straight line between its ends.
/// </summary>
public enum DefineCurveUsing
{
	Radius,
	ArcHeight
}
