using System.Collections.Generic;
using UnityEngine;

namespace Walkthrough2D
{
    /// <summary>
    /// A window in a 2D view.
    /// </summary>
    public class WindowReference : BaseComponent
    {
        public static GameObject CreateWindowHolder(List<WindowReference> windows)
        {
            return new GameObject("Windows");
        }
    }
}
