using UnityEngine;

namespace Walkthrough2D.Sketch
{
    /// <summary>
    /// What the sketch view holds beyond any 2D view: the ghosts of the storey below, the help
    /// lines, and the controller that runs it.
    /// </summary>
    public class SketchStructure : W2DStructure
    {
        public SketchController controller;
        public GhostStorey ghostStorey = new GhostStorey();
        public Vector3 aerialViewPos;
        public HelpLinesPool helpLinesPool;
        public bool isHelpLinesDirty;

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
    }
}
