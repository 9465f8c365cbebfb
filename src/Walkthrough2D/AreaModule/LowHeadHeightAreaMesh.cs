using UnityEngine;

namespace Walkthrough2D.AreaModule
{
    /// <summary>
    /// The part of a room's floor under a ceiling lower than the preferences' low head height:
    /// the room has a flat ceiling at its storey's ceiling height, so this is its whole floor or
    /// nothing.
    /// </summary>
    public class LowHeadHeightAreaMesh : AreaDependency
    {
        public ArchRoom room;

        public LowHeadHeightAreaMesh(ArchRoom room)
        {
            this.room = room;
        }

        public override Storey GetStorey()
        {
            return room.storey;
        }

        public override void Rebuild()
        {
            room.CreateFloor();
        }

        /// <summary>
        /// The low part of the floor, in world space.
        /// </summary>
        public Mesh CreateMesh()
        {
            Mesh mesh = new Mesh();
            if (room.storey.ceilingHeight < MainSystem.userPrefs.lowHeadHeightDistance)
            {
                Mesh floor = room.floorObj.GetComponent<MeshFilter>().mesh;
                mesh.vertices = System.Array.ConvertAll(floor.vertices, v => room.transform.TransformPoint(v));
                mesh.triangles = floor.triangles;
            }
            return mesh;
        }
    }
}
