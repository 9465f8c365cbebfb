using System.Collections.Generic;
using UnityEngine;

namespace Walkthrough2D
{
    /// <summary>
    /// An opening with no door or window in a 2D view.
    /// </summary>
    public class EmptyOpeningReference : BaseComponent
    {
        public static GameObject CreateEmptyOpenings(List<EmptyOpeningReference> openings)
        {
            return new GameObject("Openings");
        }
    }
}
