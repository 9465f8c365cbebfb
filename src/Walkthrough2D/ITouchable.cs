using UnityEngine;

namespace Walkthrough2D
{
    /// <summary>
    /// Tells whether a point of the plan is on an object.
    /// </summary>
    public interface ITouchable
    {
        float distance { get; }
        bool IsTouched(Vector3 worldPosition);
    }

    /// <summary>
    /// The box round the shapes of some objects, seen from above.
    /// </summary>
    public class TouchBounds
    {
        readonly GameObject[] targets;

        public TouchBounds(GameObject[] targets)
        {
            this.targets = targets;
        }

        public bool IsTouched(Vector3 worldPosition)
        {
            foreach (GameObject target in targets)
            {
                if (target == null)
                    continue;
                Bounds bounds = target.GetMeshBounds();
                if (worldPosition.x >= bounds.min.x && worldPosition.x <= bounds.max.x && worldPosition.z >= bounds.min.z && worldPosition.z <= bounds.max.z)
                    return true;
            }
            return false;
        }
    }
}
