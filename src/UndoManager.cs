using UnityEngine;

/// <summary>
/// The undo history of the program: one, made with the toolbar, on an object of its own.
/// </summary>
public class UndoManager : MonoBehaviour
{
	public static UndoManager instance;

	public static void CreateSingletonInstance()
	{
		instance = new GameObject("UndoManager").AddComponent<UndoManager>();
	}
}
