using UnityEngine;

namespace Walkthrough2D
{
    /// <summary>
    /// The plan view of a placed object of the building, such as stairs.
    /// </summary>
    public class ObjectReference : BaseComponent
    {
        public ProceduralView view;

        /// <summary>
        /// The plan view of an object other than stairs: the outline of its box on its storey's
        /// floor, in world space, under the view's holder and in its list of objects.
        /// </summary>
        public static ObjectReference Create(PlacedObject placed, W2DStructure structure)
        {
            ObjectReference reference = BaseEntity.Create<ObjectReference>("Object2D_" + placed.name);
            reference.transform.SetParent(structure.globalHolder.transform, false);
            BoxCollider box = placed.GetComponent<BoxCollider>();
            Vector3[] corners = new Vector3[4];
            for (int i = 0; i < 4; i++)
            {
                Vector3 corner = new Vector3(i == 1 || i == 2 ? 0.5f : -0.5f, 0f, i < 2 ? -0.5f : 0.5f);
                corners[i] = placed.transform.TransformPoint(box.center + Vector3.Scale(box.size, corner) - new Vector3(0f, box.center.y, 0f));
            }
            reference.gameObject.AddComponent<MeshFilter>().mesh = new Mesh { vertices = corners, triangles = new[] { 0, 2, 1, 0, 3, 2 } };
            reference.gameObject.AddComponent<MeshRenderer>();
            structure.object2D.Add(reference);
            return reference;
        }
    }
}
