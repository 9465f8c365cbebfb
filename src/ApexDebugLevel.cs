/// <summary>
/// How much a step logs: nothing, or everything.
/// </summary>
public enum ApexDebugLevel
{
	Off,
	Full
}
