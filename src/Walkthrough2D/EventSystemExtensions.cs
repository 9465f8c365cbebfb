using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Walkthrough2D
{
    public static class EventSystemExtensions
    {
        /// <summary>
        /// The interface objects under the mouse, the front one first.
        /// </summary>
        public static List<RaycastResult> RaycastAll(this EventSystem eventSystem)
        {
            List<RaycastResult> results = new List<RaycastResult>();
            eventSystem.RaycastAll(new PointerEventData(eventSystem) { position = Input.mousePosition }, results);
            return results;
        }
    }
}
