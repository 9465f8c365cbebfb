using UnityEngine;

namespace Walkthrough2D
{
    /// <summary>
    /// The storey a 2D view shows and, in a view of several storeys, the root of its plan and
    /// where that plan is placed.
    /// </summary>
    public class StoreyReference
    {
        public Storey storey;
        public GameObject view2D;
        public Vector3 storeyPosition;

        public StoreyReference(Storey storey)
        {
            this.storey = storey;
        }

        /// <summary>
        /// Moves the plan's root to the target and records the place it was given.
        /// </summary>
        public void SetupPosition(Vector3 target, Vector3 storeyPosition)
        {
            view2D.transform.localPosition = target;
            this.storeyPosition = storeyPosition;
        }
    }
}
