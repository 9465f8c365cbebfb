using System.Collections.Generic;
using UnityEngine;

namespace Walkthrough2D.AreaModule
{
    /// <summary>
    /// A piece of floor area of the building (a room's floor, its low-ceiling or unusable part,
    /// the strip under half a wall, or the strip in an opening), its shape in world space and
    /// its area in square metres, and the area groups that hold it.
    /// </summary>
    public class AreaMesh
    {
        public AreaDependency areaDependency;
        public SceneElement sceneElement;
        public ArchRoom ownerRoom;
        public Mesh mesh = new Mesh();
        Material material;

        public AreaMesh()
        {
            areaDependency = new AreaDependency(this);
        }

        /// <summary>
        /// The material that the mesh's highlights are drawn in.
        /// </summary>
        public void SetMaterial(Material material)
        {
            this.material = material;
        }

        public Material GetMaterial()
        {
            return material;
        }

        internal readonly List<AreaGroup> memberOf = new List<AreaGroup>();
        internal readonly HashSet<AreaGroup> explicitIn = new HashSet<AreaGroup>();

        public AreaGroup[] groups
        {
            get { return memberOf.ToArray(); }
        }

        /// <summary>
        /// The area of the shape's triangles, in square metres.
        /// </summary>
        public float area
        {
            get
            {
                Vector3[] v = mesh.vertices;
                int[] t = mesh.triangles;
                float sum = 0f;
                for (int i = 0; i + 2 < t.Length; i += 3)
                {
                    Vector3 a = v[t[i + 1]] - v[t[i]], b = v[t[i + 2]] - v[t[i]];
                    sum += new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x).magnitude / 2f;
                }
                return sum;
            }
        }

        /// <summary>
        /// Whether the mesh was picked for the group itself rather than with its room.
        /// </summary>
        public bool IsExplicitInGroup(AreaGroup group)
        {
            return explicitIn.Contains(group);
        }

        /// <summary>
        /// The room whose floor the mesh is part of, for the meshes of a room.
        /// </summary>
        public bool TryGetRoom(out ArchRoom room)
        {
            room = ownerRoom;
            return room != null;
        }

        /// <summary>
        /// Another group of the group's layers that already holds the mesh; null when none does.
        /// </summary>
        public AreaGroup GetConfictGroup(AreaGroup group)
        {
            foreach (AreaGroup other in group.GetOtherAreaFromLayer())
            {
                if (memberOf.Contains(other))
                    return other;
            }
            return null;
        }

        /// <summary>
        /// A flat polygon, points in order round it, made into triangles.
        /// </summary>
        public void SetOutline(Vector3[] outline)
        {
            Vector3[] pts3D = outline;
            Vector2[] pts = System.Array.ConvertAll(outline, p => Utils.To2D(p));
            int[] triangles = new Triangulator(ref pts, ref pts3D).Triangulate();
            mesh = new Mesh { vertices = pts3D, triangles = triangles };
        }
    }
}
