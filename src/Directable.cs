/// <summary>
/// An object of the building that runs in a direction, from its start to its end.
/// </summary>
public interface Directable
{
}
