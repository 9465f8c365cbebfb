/// <summary>
/// The kinds of user action that can be undone.
/// </summary>
public enum UndoType
{
	Unknown,
	RotateObject,
	CreateObject,
	MoveObject,
	Paste,
	DeleteWall,
	MergeWalls,
	MoveRoom,
	ChangeRoom
}
