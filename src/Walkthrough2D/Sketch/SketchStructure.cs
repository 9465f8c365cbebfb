using System.Collections.Generic;
using UnityEngine;

namespace Walkthrough2D.Sketch
{
    /// <summary>
    /// What the sketch view holds beyond any 2D view: the ghosts of the storey below, the help
    /// lines, the rooms' dimensions, and the controller that runs it.
    /// </summary>
    public class SketchStructure : W2DStructure
    {
        public new SketchController controller
        {
            get { return (SketchController)base.controller; }
            set { base.controller = value; }
        }
        public GhostStorey ghostStorey = new GhostStorey();
        public Vector3 aerialViewPos;
        public HelpLinesPool helpLinesPool;
        public bool isHelpLinesDirty;
        /// <summary>
        /// The dimension lines of the selected rooms, to be made again when the selection
        /// changes, and their labels.
        /// </summary>
        public bool isLineWidgetDirty;
        public bool isDimensionsDirty;
        public List<RoomDimensions> roomDimensions = new List<RoomDimensions>();
        public DimensionGroup dimensionGroup = new DimensionGroup();

        /// <summary>
        /// Deselects every selected object.
        /// </summary>
        public void ClearSelectedObjects()
        {
            Selectable[] selected = selectedObjects.ToArray();
            selectedObjects.Clear();
            foreach (Selectable selectable in selected)
            {
                if (selectable.select != null)
                    selectable.select.Hide();
            }
        }

        public override void Clear()
        {
            ClearSelectedObjects();
            foreach (RoomDimensions dimensions in roomDimensions)
            {
                Object.DestroyImmediate(dimensions.entity.gameObject);
            }
            roomDimensions.Clear();
            Object.Destroy(dimensionGroup.holder);
            dimensionGroup = new DimensionGroup();
            base.Clear();
        }
    }
}
