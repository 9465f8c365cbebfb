using UnityEngine;

/// <summary>
/// The door, window or opening being created.
/// </summary>
public class OpeningHandler
{
    public Opening createdOpening;

    /// <summary>
    /// Whether the catalogue path is of a door or a window.
    /// </summary>
    public static bool IsDoorOrWindowPath(string path)
    {
        string lower = path.ToLower();
        return lower.Contains("door") || lower.Contains("window");
    }

    /// <summary>
    /// A door or window of the catalogue path, to be put in a wall: a door 0.9 wide and 2.1 high,
    /// a window 1.2 wide from 0.9 to 2.1.
    /// </summary>
    public Opening CreateFromPath(string path)
    {
        GameObject go = new GameObject(System.IO.Path.GetFileName(path));
        Opening opening = go.AddComponent<Opening>();
        opening.isDoor = path.ToLower().Contains("door");
        opening.endDist = opening.isDoor ? 0.9f : 1.2f;
        opening.bottom = opening.isDoor ? 0f : 0.9f;
        opening.top = 2.1f;
        if (opening.isDoor)
        {
            go.AddComponent<Rigidbody>();
            go.AddComponent<Door>().opening = opening;
        }
        else
        {
            go.AddComponent<BoxCollider>();
            go.AddComponent<Window>().opening = opening;
        }
        createdOpening = opening;
        return opening;
    }

    /// <summary>
    /// Makes the created opening part of its wall: it moves under the wall to its place there,
    /// and a door gets its leaves.
    /// </summary>
    public void GenerateCreateDataObject()
    {
        Wall wall = createdOpening.wall;
        createdOpening.storey = wall.storey;
        createdOpening.transform.SetParent(wall.transform, false);
        createdOpening.Place();
        Door door = createdOpening.GetComponent<Door>();
        if (door != null)
            door.CreatePanels();
    }
}
