using UnityEngine;

namespace Walkthrough2D.Sketch
{
    /// <summary>
    /// A handle that the user drags to change an object of the sketch.
    /// </summary>
    public class HandleWidget
    {
        public GameObject go;

        public static GameObject CreateWidgetHolder()
        {
            return new GameObject("Widgets");
        }
    }
}
