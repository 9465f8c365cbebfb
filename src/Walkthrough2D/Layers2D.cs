using UnityEngine;

namespace Walkthrough2D
{
    /// <summary>
    /// The layers of a 2D view: its root, and the holders of its rooms and of its 3D room labels.
    /// </summary>
    public class Layers2D
    {
        public GameObject mainLayer;
        public GameObject roomLayer;
        public GameObject roomLabel3DLayer;

        public Layers2D(GameObject global, GameObject roomHolder, GameObject roomLabel3DHolder)
        {
            mainLayer = global;
            roomLayer = roomHolder;
            roomLabel3DLayer = roomLabel3DHolder;
        }
    }
}
