using UnityEngine;

/// <summary>
/// Marks a placed object of the building.
/// </summary>
public class ObjectInfo : MonoBehaviour
{
}
