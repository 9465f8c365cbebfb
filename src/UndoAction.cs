/// <summary>
/// The user action being recorded for undo, while one is open.
/// </summary>
public class UndoAction
{
	public static UndoAction current;
	public static bool isOpen;

	/// <summary>
	/// The actions recorded, the latest last.
	/// </summary>
	public static readonly System.Collections.Generic.List<UndoAction> history = new System.Collections.Generic.List<UndoAction>();

	public UndoType type;
	public UnityEngine.GameObject target;

	/// <summary>
	/// Records an action on the object, which becomes the current one.
	/// </summary>
	public static void Add(UndoType type, UnityEngine.GameObject target)
	{
		current = new UndoAction { type = type, target = target };
		history.Add(current);
	}
}
