/// <summary>
/// The user action being recorded for undo, while one is open.
/// </summary>
public class UndoAction
{
	public static UndoAction current;
	public static bool isOpen;

	public UndoType type;
}
