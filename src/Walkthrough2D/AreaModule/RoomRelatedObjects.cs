using System.Collections.Generic;

namespace Walkthrough2D.AreaModule
{
    /// <summary>
    /// The area meshes that go with a room: its floor, low-ceiling and unusable parts, the inner
    /// halves of its walls and openings, and the stairs and columns in it; with its outer sides,
    /// the outer halves of its walls and openings as well.
    /// </summary>
    public class RoomRelatedObjects
    {
        ArchRoom room;
        readonly HashSet<AreaMesh> meshes = new HashSet<AreaMesh>();

        public RoomRelatedObjects(ArchRoom room)
        {
            this.room = room;
        }

        public IEnumerable<AreaMesh> all
        {
            get { return meshes; }
        }

        public void Populate(bool withOuterSides)
        {
            meshes.Clear();
            meshes.Add(room.floorAreaMesh);
            meshes.Add(room.ceilingAreamesh);
            meshes.Add(room.unusableAreaMesh);
            foreach (RoomSide<WallSide> side in new FindPerimeterSides(room).Search())
            {
                meshes.Add(side.inside.areaMesh);
                if (withOuterSides)
                    meshes.Add(side.outside.areaMesh);
                foreach (Opening opening in side.wall.openings)
                {
                    OpeningSide inside = opening.GetOpeningSide(side.inside);
                    meshes.Add(inside.areaMesh);
                    meshes.Add(inside.plasterMesh);
                    if (withOuterSides)
                    {
                        OpeningSide outside = opening.GetOpeningSide(side.outside);
                        meshes.Add(outside.areaMesh);
                        meshes.Add(outside.plasterMesh);
                    }
                }
            }
            FindRoomObjects.GetStairsAndColumns(room, out Stairs[] stairs, out Column[] columns);
            foreach (Stairs s in stairs)
                meshes.Add(s.areaMesh);
            foreach (Column c in columns)
                meshes.Add(c.areaMesh);
            meshes.RemoveNull();
        }
    }
}
