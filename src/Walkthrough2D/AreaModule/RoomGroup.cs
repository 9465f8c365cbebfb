/*
 * Defines an area group made of one room's meshes within a parent area. UpdateGroup rebuilds
 * allMeshes: it starts from the room's related meshes that the area contains. It then drops the
 * outer faces of walls and openings shared with another room whose floor is also in the area.
 * labelName joins the storey short name and the room name, e.g. L1/Kitchen.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Walkthrough2D.AreaModule
{
    public sealed class RoomGroup : AreaGroupStrategy
    {
        public string labelName
        {
            get
            {
                if(target == null)
                {
                    return "NullRoomArea";
                }
                // A room without a storey gets NS, and a group without a room gets NullRoomArea.
                string storeyName = target.storey != null? target.storey.ShortName() : "NS";
                return string.Format("{0}/{1}", storeyName, target.roomName);
            }
        }

        public ArchRoom target { get; private set; }
        public AreaGroup area { get; private set; }

        private HashSet<AreaMesh> areaMeshes = new HashSet<AreaMesh>();

        public RoomGroup(ArchRoom room, AreaGroup area)
        {
            this.target = room;
            this.area = area;
            areaMeshes = new HashSet<AreaMesh>();
        }

        public void UpdateGroup()
        {
            RoomRelatedObjects relObjs = new RoomRelatedObjects(target);
            relObjs.Populate(true);

            areaMeshes.Clear();

            foreach (AreaMesh mesh in relObjs.all)
            {
                if (area.IsContain(mesh))
                {
                    areaMeshes.Add(mesh);
                }
            }

            FindRelevantRoomSides sides = new FindRelevantRoomSides(target, area);
            foreach (RoomSide<WallSide> side in sides.includedSides)
            {
                AreaMesh otherSideMesh = side.outside.areaMesh;
                // A shared wall's outer face is removed only when both that face and the
                // neighbouring room's floor are in the area.
                if (!area.IsContain(otherSideMesh))
                {
                    continue;
                }
                ArchRoom otherRoom = side.outside.room;
                if (!area.IsContain(otherRoom.floorAreaMesh))
                {
                    continue;
                }
                areaMeshes.Remove(otherSideMesh);
            }
            foreach (RoomSide<OpeningSide> openingSide in sides.includedOpenings)
            {
                OpeningSide side = openingSide.outside;
                AreaMesh mesh = null;
                // For openings, the area mesh is checked before the plaster mesh. If neither is in
                // the area, the opening is left alone.
                if (area.IsContain(side.areaMesh))
                {
                    mesh = side.areaMesh;
                }
                else if (area.IsContain(side.plasterMesh))
                {
                    mesh = side.plasterMesh;
                }
                if (mesh == null)
                    continue;

                ArchRoom otherRoom = openingSide.outside.side.room;
                if (!area.IsContain(otherRoom.floorAreaMesh))
                {
                    continue;
                }
                areaMeshes.Remove(mesh);
            }
            // allMeshes is replaced wholesale, so calling UpdateGroup again reflects the current
            // room.
            allMeshes = areaMeshes.ToArray();
        }

    }
}
