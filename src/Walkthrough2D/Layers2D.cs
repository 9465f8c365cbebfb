using UnityEngine;
using Walkthrough2D.AreaModule;

namespace Walkthrough2D
{
    /// <summary>
    /// The layers of a 2D view: the main one that holds the plan, the rooms, the 3D room labels,
    /// the low-ceiling parts of rooms and the area highlights.
    /// </summary>
    public class Layers2D
    {
        public Transform mainLayer;
        public GameObject roomLayer;
        public GameObject roomLabel3DLayer;
        public GameObject lowHeadHeightLayer;
        public HighlightedAreas highlightedAreas;

        public Layers2D(GameObject global, GameObject roomHolder, GameObject roomLabel3DHolder)
        {
            mainLayer = global.transform;
            roomLayer = roomHolder;
            roomLabel3DLayer = roomLabel3DHolder;
            lowHeadHeightLayer = new GameObject("LowHeadHeight");
            lowHeadHeightLayer.transform.SetParent(global.transform, false);
            GameObject areaLayer = new GameObject("AreaHighlights");
            areaLayer.transform.SetParent(global.transform, false);
            highlightedAreas = new HighlightedAreas(areaLayer.transform);
        }

        public void ParentToLowHeadHeight(Transform view)
        {
            view.SetParent(lowHeadHeightLayer.transform, false);
        }

        /// <summary>
        /// Shows or hides the coloured floors of the rooms.
        /// </summary>
        public void SetHighlightVisibilityOfRoom(bool visible)
        {
            foreach (MeshRenderer floor in roomLayer.GetComponentsInChildren<MeshRenderer>(true))
            {
                floor.enabled = visible;
            }
        }
    }
}
