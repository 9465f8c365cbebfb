using System.Collections.Generic;
using UnityEngine;

namespace Walkthrough2D
{
    /// <summary>
    /// True when the 3D object that a view shows was changed this frame.
    /// </summary>
    public class IsSourceModified : StateChecker
    {
        private GameObject source;
        private HashSet<GameObject> modified3Ds;

        public IsSourceModified(GameObject source, HashSet<GameObject> modified3Ds)
        {
            this.source = source;
            this.modified3Ds = modified3Ds;
        }

        public override bool IsTrue()
        {
            return modified3Ds.Contains(source);
        }
    }
}
