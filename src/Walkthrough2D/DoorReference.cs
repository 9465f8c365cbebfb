using System.Collections.Generic;
using UnityEngine;

namespace Walkthrough2D
{
    /// <summary>
    /// A door in a 2D view.
    /// </summary>
    public class DoorReference : BaseComponent
    {
        public static GameObject CreateDoorHolder(List<DoorReference> doors)
        {
            return new GameObject("Doors");
        }
    }
}
