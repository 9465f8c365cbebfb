using System.Collections.Generic;
using UnityEngine;

namespace Walkthrough2D.AreaModule
{
    /// <summary>
    /// The walls round a room: for each edge of its outline, the wall side whose face runs along
    /// it, with the wall's other side.
    /// </summary>
    public class FindPerimeterSides
    {
        /// <summary>
        /// How far an edge may lie from a wall's face and still run along it.
        /// </summary>
        const float TOLERANCE = 0.02f;

        ArchRoom room;

        public FindPerimeterSides(ArchRoom room)
        {
            this.room = room;
        }

        public IEnumerable<RoomSide<WallSide>> Search()
        {
            List<RoomSide<WallSide>> sides = new List<RoomSide<WallSide>>();
            List<Vector3> outline = room.outline;
            for (int i = 0; i < outline.Count; i++)
            {
                Vector3 middle = (outline[i] + outline[Utils.IncMod(i, outline.Count)]) / 2f;
                for (Wall wall = room.storey.firstWall; wall != null; wall = wall.nextWall)
                {
                    foreach (WallVec vec in wall.wallVecs)
                    {
                        Vector3 a = vec.offsetStartPt, b = vec.offsetEndPt;
                        Vector3 onFace = Vector3.Lerp(a, b, Mathf.Clamp01(Utils.Ratio(middle, a, b)));
                        if ((Utils.To2D(onFace) - Utils.To2D(middle)).magnitude > TOLERANCE)
                            continue;
                        RoomSide<WallSide> side = new RoomSide<WallSide>(vec.wallSide, wall.wallVecs[1 - vec.side].wallSide, wall);
                        if (!sides.Contains(side))
                            sides.Add(side);
                    }
                }
            }
            return sides;
        }

        public Wall[] SearchWalls()
        {
            List<Wall> walls = new List<Wall>();
            foreach (RoomSide<WallSide> side in Search())
            {
                if (!walls.Contains(side.wall))
                    walls.Add(side.wall);
            }
            return walls.ToArray();
        }
    }
}
