using System.Collections.Generic;
using UnityEngine;

namespace Walkthrough2D
{
    /// <summary>
    /// A room in a 2D view: the room, its walls, its flat 2D view from the floor's mesh, and what
    /// selects it.
    /// </summary>
    public class RoomReference : BaseComponent
    {
        public ArchRoom archRoom;
        public CachedComponents view2D;
        public List<WallReference> relatedWalls = new List<WallReference>();

        const string HIGHLIGHT_MATERIAL = "Materials/RoomHighlight";

        /// <summary>
        /// The holder of the rooms; with createRooms, a reference for each room of the current
        /// storey that has a floor.
        /// </summary>
        public static GameObject CreateHolderAndRooms(List<RoomReference> rooms, bool createRooms)
        {
            GameObject holder = new GameObject("Rooms");
            if (createRooms)
            {
                foreach (ArchRoom room in CameraController.self.currentStorey.GetComponentsInChildren<ArchRoom>())
                {
                    if (IsValidFloor(room.gameObject))
                        rooms.Add(Create(room.floorObj.GetComponent<MeshRenderer>()));
                }
            }
            return holder;
        }

        public static void Create2DRooms(Transform parent, List<RoomReference> rooms)
        {
            foreach (RoomReference room in rooms)
            {
                Create2DRoom(parent, room);
            }
        }

        /// <summary>
        /// A room's floor is valid when it has triangles.
        /// </summary>
        public static bool IsValidFloor(GameObject floor)
        {
            MeshFilter filter = floor.GetComponent<MeshFilter>();
            return floor.GetComponent<ArchRoom>() != null && filter != null && filter.mesh != null && filter.mesh.triangles.Length >= 3;
        }

        public static RoomReference Create(MeshRenderer floor)
        {
            ArchRoom archRoom = floor.GetComponent<ArchRoom>();
            RoomReference room = BaseEntity.Create<RoomReference>("RoomRef_" + archRoom.roomName);
            room.archRoom = archRoom;
            return room;
        }

        /// <summary>
        /// Puts the reference under the parent with a 2D view of its room's floor, which is
        /// highlighted while the room is selected.
        /// </summary>
        public static void Create2DRoom(Transform parent, RoomReference room)
        {
            room.entity.transform.SetParent(parent, false);
            room.view2D = room.entity.CreateMeshView("Room2D_" + room.archRoom.roomName);
            room.GetSelectable().highlight = new Selectable.Highlight(room.view2D.visible.meshRenderer, Resources.Load<Material>(HIGHLIGHT_MATERIAL));
            room.Refresh();
        }

        /// <summary>
        /// The walls whose centre line runs along the room's outline.
        /// </summary>
        public void SetRelatedWalls(List<WallReference> walls)
        {
            relatedWalls.Clear();
            List<Vector3> outline = archRoom.outline;
            foreach (WallReference wall in walls)
            {
                Vector3 mid = wall.wall.PointAt(wall.wall.length / 2f);
                for (int i = 0; i < outline.Count; i++)
                {
                    Vector3 a = outline[i], b = outline[Utils.IncMod(i, outline.Count)];
                    float t = Mathf.Clamp01(Utils.Ratio(mid, a, b));
                    if ((Vector3.Lerp(a, b, t) - mid).magnitude <= wall.wall.thickness)
                    {
                        relatedWalls.Add(wall);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Makes the room selectable in the view, once, picked on its floor and highlighted in the
        /// view's material.
        /// </summary>
        public void AddSelectable(List<Selectable> selectables, Camera camera, Material highlight)
        {
            Selectable selectable = GetSelectable();
            if (!selectable.highlight.isHighlighted)
                selectable.highlight = new Selectable.Highlight(view2D.visible.meshRenderer, highlight);
            if (view2D.visible.GetComponent<Collider>() == null)
                view2D.visible.gameObject.AddComponent<MeshCollider>().sharedMesh = view2D.visible.GetComponent<MeshFilter>().mesh;
            if (!selectables.Contains(selectable))
                selectables.Add(selectable);
        }

        public Selectable GetSelectable()
        {
            return entity.GetSelectable();
        }

        /// <summary>
        /// Makes the 2D view again from the room's floor.
        /// </summary>
        public void Refresh()
        {
            Mesh floor = archRoom.floorObj.GetComponent<MeshFilter>().mesh;
            Vector3[] vertices = floor.vertices;
            for (int i = 0; i < vertices.Length; i++)
            {
                vertices[i] = archRoom.transform.TransformPoint(vertices[i]);
            }
            Mesh mesh = new Mesh { vertices = vertices, triangles = floor.triangles };
            view2D.visible.GetComponent<MeshFilter>().mesh = mesh;
            MeshCollider collider = view2D.visible.GetComponent<MeshCollider>();
            if (collider != null)
                collider.sharedMesh = mesh;
        }
    }
}
