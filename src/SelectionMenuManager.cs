using UnityEngine;

/// <summary>
/// The menu of what can be done with the selection; touching it keeps the selection.
/// </summary>
public class SelectionMenuManager : MonoBehaviour
{
}
