using UnityEngine;

namespace Walkthrough2D
{
    /// <summary>
    /// The layers of a 2D view: its root, the holders of its rooms and of its 3D room labels, and
    /// the layer of the low head height shading.
    /// </summary>
    public class Layers2D
    {
        public GameObject mainLayer;
        public GameObject roomLayer;
        public GameObject roomLabel3DLayer;
        public GameObject lowHeadHeightLayer;

        public Layers2D(GameObject global, GameObject roomHolder, GameObject roomLabel3DHolder)
        {
            mainLayer = global;
            roomLayer = roomHolder;
            roomLabel3DLayer = roomLabel3DHolder;
            lowHeadHeightLayer = new GameObject("LowHeadHeight");
            lowHeadHeightLayer.transform.SetParent(global.transform, false);
        }

        public void ParentToLowHeadHeight(Transform view)
        {
            view.SetParent(lowHeadHeightLayer.transform, false);
        }
    }
}
