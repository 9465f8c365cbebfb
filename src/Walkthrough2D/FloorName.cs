using UnityEngine;

namespace Walkthrough2D
{
    /// <summary>
    /// The name of a storey in a 2D view.
    /// </summary>
    public class FloorName
    {
        public static GameObject CreateFloorNameHolder()
        {
            return new GameObject("FloorNames");
        }
    }
}
