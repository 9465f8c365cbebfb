/*
 * Builds and keeps up a 2D view of each wall: a mesh of the outline of the wall's top, in world
 * space. Create makes the entity for a wall. DrawWalls or CreateFullWallViews then parents it and
 * makes its mesh view, and UpdateWallReference fills that view. UpdateWallReference can be called
 * again whenever the wall changes.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Walkthrough2D
{
    /// <summary>
    /// A wall in a 2D view, shown by the outline of its top.
    /// </summary>
    public class WallReference : BaseComponent
    {
        public static Material sharedGhostMaterial = Resources.Load<Material>("Materials/WallGhost");

        public Wall wall;
        public CachedComponents wall2D;

        public SceneElement element
        {
            get { return wall.element; }
        }

        public static WallReference Create(Wall wall)
        {
            WallReference reference = BaseEntity.Create<WallReference>("WallRef_" + wall.name);
            reference.wall = wall;
            return reference;
        }

        public static GameObject CreateWallHolder()
        {
            return new GameObject("Walls");
        }

        public static void DrawWalls(List<WallReference> walls, Transform parent)
        {
            foreach (WallReference wall in walls)
            {
                CreateFullWallViews(wall, parent);
            }
        }

        /// <summary>
        /// Puts the reference under the parent with the view of its wall.
        /// </summary>
        public static void CreateFullWallViews(WallReference reference, Transform parent)
        {
            reference.entity.transform.SetParent(parent, false);
            // wall2D must be set here before UpdateWallReference runs, because that method writes
            // into wall2D.visible.
            reference.wall2D = reference.entity.CreateMeshView("Wall2D_" + reference.wall.name);
            UpdateWallReference(reference);
        }

        /// <summary>
        /// Makes the view again from the wall: the outline of its top, in world space.
        /// </summary>
        public static void UpdateWallReference(WallReference reference)
        {
            Wall wall = reference.wall;
            // With segments 0, a curved wall is taken in CURVE_SEGMENTS (8) pieces, giving 18
            // points; a straight wall gives 4. The points are in storey space because useMesh is
            // false.
            List<Vector3> outline = wall.CreateWallTopPolygons(0, false, false, true, false, -1)[0];
            // Storey space to world space, so the mesh lies where the wall stands whatever the
            // storey's transform.
            Vector3[] pts3D = outline.ConvertAll(p => wall.storey.transform.TransformPoint(p)).ToArray();
            Vector2[] pts = System.Array.ConvertAll(pts3D, p => Utils.To2D(p));
            // The triangle indices refer to the same points as pts3D, so they fit the mesh
            // vertices.
            int[] triangles = new Triangulator(ref pts, ref pts3D).Triangulate();
            Mesh mesh = new Mesh { vertices = pts3D, triangles = triangles };
            reference.wall2D.visible.GetComponent<MeshFilter>().mesh = mesh;
            MeshCollider picker = reference.wall2D.visible.GetComponent<MeshCollider>();
            // A collider is optional; when present, it gets the same mesh as the visible view.
            if (picker != null)
                picker.sharedMesh = mesh;
        }

        public void Destroy()
        {
            Object.Destroy(entity.gameObject);
        }
    }
}
