using System.Collections.Generic;
using UnityEngine;
using Vectrosity;

namespace Walkthrough2D
{
    /// <summary>
    /// The plan drawing of a door leaf at the pose it had when drawn: the leaf from its hinge,
    /// and the arc its end sweeps back to the closed door.
    /// </summary>
    public class PanelDraw : MonoBehaviour
    {
        const int SWING_POINTS = 20;

        Vector3 hinge;
        Vector3 leafEnd;
        Vector3 openingDirection;
        float thickness;
        VectorLine leaf;
        VectorLine swing;

        public GameObject holder
        {
            get { return gameObject; }
        }

        public static PanelDraw Create(Panel panel)
        {
            PanelDraw draw = new GameObject("PanelDraw").AddComponent<PanelDraw>();
            Vector3 start;
            panel.GetWorldEndPoints(out start, out draw.leafEnd, out draw.hinge);
            Opening opening = panel.parentDoor.opening;
            draw.openingDirection = (opening.GetWorldEndPt() - opening.GetWorldStartPt()).normalized;
            draw.thickness = panel.GetPanelThickness();
            draw.leaf = new VectorLine("Leaf", new List<Vector3> { start, draw.leafEnd }, draw.thickness);
            draw.leaf.rectTransform.SetParent(draw.transform, false);
            return draw;
        }

        /// <summary>
        /// The arc from the leaf's end back to where it lies closed: towards the opening's start,
        /// or its end when mirrored.
        /// </summary>
        public void AddSwingLine(bool mirrored)
        {
            VectorLine.Destroy(ref swing);
            Vector3 open = leafEnd - hinge, closed = openingDirection * (mirrored ? 1f : -1f);
            float from = Mathf.Atan2(open.x, open.z) * Mathf.Rad2Deg, to = Mathf.Atan2(closed.x, closed.z) * Mathf.Rad2Deg;
            if (to - from > 180f)
                to -= 360f;
            else if (from - to > 180f)
                to += 360f;
            float radius = new Vector2(open.x, open.z).magnitude;
            swing = new VectorLine("Swing", new List<Vector3>(SWING_POINTS), thickness / 2f, LineType.Continuous, Joins.None);
            swing.MakeArc(new Vector3(hinge.x, leafEnd.y, hinge.z), Vector3.up, radius, radius, from, to);
            swing.rectTransform.SetParent(transform, false);
        }

        public void RedrawLines(Camera cam)
        {
            leaf.SetWidth(thickness);
            leaf.Draw3D();
            if (swing != null)
                swing.Draw3D();
        }
    }
}
