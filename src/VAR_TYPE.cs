/// <summary>
/// The type of the value of a metadata variable.
/// </summary>
public enum VAR_TYPE
{
	STRING,
	INT,
	FLOAT,
	BOOL
}
