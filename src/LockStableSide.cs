/// <summary>
/// Which side of a curved wall keeps its shape while the wall is moved or scaled.
/// </summary>
public enum LockStableSide
{
	Off
}
