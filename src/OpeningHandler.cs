using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The door, window or opening being created.
/// </summary>
public class OpeningHandler
{
    /// <summary>
    /// How high above the floor a window of the catalogue starts.
    /// </summary>
    const float WINDOW_SILL = 0.9f;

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
    /// The door or window of the catalogue path, to be put in a wall: the width and height that
    /// the catalogue gives it, a door standing on the floor with the door type its name begins
    /// with, a window from the sill up.
    /// </summary>
    public Opening CreateFromPath(string path)
    {
        string name = System.IO.Path.GetFileName(path);
        Catalogue catalogue = Resources.Load<Catalogue>("Catalogue");
        Vector2 size = catalogue.sizes[System.Array.IndexOf(catalogue.paths, path)];
        Opening opening = new GameObject(name).AddComponent<Opening>();
        opening.isDoor = path.ToLower().Contains("door");
        opening.endDist = size.x;
        opening.bottom = opening.isDoor ? 0f : WINDOW_SILL;
        opening.top = opening.bottom + size.y;
        opening.SetUp(opening.isDoor);
        if (opening.isDoor)
            opening.door.type = ArchDoorTypes.basicDoors.GetType(name.Split(' ')[0].ToLower()).type;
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

    /// <summary>
    /// Fits the created opening into its wall around the point of the wall nearest the world
    /// point, a margin clear of the wall's ends and its other openings; one that does not fit is
    /// taken out again, and null returned.
    /// </summary>
    public Opening FitAround(Vector3 point)
    {
        Wall wall = createdOpening.wall;
        Vector2 pt = new Vector2(wall.GetDistanceFromWorldPt(point), (createdOpening.bottom + createdOpening.top) / 2f);
        if (wall.ShrinkOpeningToBestFit(ref createdOpening, pt, wall.firstSide))
        {
            GenerateCreateDataObject();
            return createdOpening;
        }
        createdOpening.DestroySides();
        Object.Destroy(createdOpening.gameObject);
        return null;
    }

    /// <summary>
    /// The door or window of the catalogue path in the wall nearest the world point, fitted there;
    /// null when there is no wall or it does not fit.
    /// </summary>
    public Opening CreateInNearestWall(string path, Storey storey, Vector3 point)
    {
        Wall wall = NearestWall(new List<Wall>(storey.GetComponentsInChildren<Wall>()), point);
        if (wall == null)
            return null;
        CreateFromPath(path).wall = wall;
        wall.AddOpening(createdOpening);
        return FitAround(point);
    }

    /// <summary>
    /// The wall whose centre line passes nearest the world point, seen from above; null when
    /// there are no walls.
    /// </summary>
    public static Wall NearestWall(List<Wall> walls, Vector3 position)
    {
        Wall nearest = null;
        float best = float.MaxValue;
        foreach (Wall wall in walls)
        {
            Vector3 local = wall.storey.transform.InverseTransformPoint(position);
            Vector3 closest = wall.PointAt(Mathf.Clamp(Utils.Ratio(local, wall.offsetStartPt, wall.offsetEndPt), 0f, 1f) * wall.length);
            float distance = (Utils.To2D(closest) - Utils.To2D(local)).magnitude;
            if (distance < best)
            {
                best = distance;
                nearest = wall;
            }
        }
        return nearest;
    }
}
