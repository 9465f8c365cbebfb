using UnityEngine;

namespace Walkthrough2D.Sketch
{
    /// <summary>
    /// Keeps a handle on the edge of the object it acts on: at the point of the object's shape
    /// given by the ratio, across from its left to its right and up from its bottom, turned with
    /// it when asked.
    /// </summary>
    public class LabelWidgetUpdater : MonoBehaviour
    {
        public HandleWidget handle;
        public Renderer renderer;
        public Vector2 placementRatio;
        public bool rotateWithLabel;

        void LateUpdate()
        {
            if (handle == null || renderer == null)
                return;
            Bounds shape = renderer.GetComponent<MeshFilter>().mesh.bounds;
            Vector3 local = shape.min + new Vector3(shape.size.x * placementRatio.x, 0f, shape.size.z * placementRatio.y);
            handle.SetPos(renderer.transform.TransformPoint(local));
            if (rotateWithLabel)
                handle.GetTransform().rotation = Quaternion.Euler(0f, renderer.transform.eulerAngles.y, 0f);
        }
    }
}
