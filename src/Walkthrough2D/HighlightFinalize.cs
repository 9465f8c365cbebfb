using UnityEngine;

namespace Walkthrough2D
{
    /// <summary>
    /// The materials of the shaded areas of a 2D view.
    /// </summary>
    public static class HighlightFinalize
    {
        public static Material lowCeilingMaterial = Resources.Load<Material>("Materials/LowCeiling");
    }
}
