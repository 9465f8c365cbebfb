/// <summary>
/// The door, window or opening being created.
/// </summary>
public class OpeningHandler
{
    public Opening createdOpening;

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
