/// <summary>
/// Picks one of two ends, Start or End.
/// </summary>
public enum WhichEnd
{
	Start,
	End
}
