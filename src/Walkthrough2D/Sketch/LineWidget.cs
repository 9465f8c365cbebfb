using System.Collections.Generic;
using UnityEngine;
using Vectrosity;

namespace Walkthrough2D.Sketch
{
    /// <summary>
    /// A dimension line of a room from one wall face to another, with a collider along it that
    /// the pointer picks.
    /// </summary>
    public class LineWidget : Widget
    {
        public GameObject go;
        public BoxCollider collider;
        public Vector3 start;
        public Vector3 end;
        public Vector3 dir;
        public WallVec startWall;
        public WallVec endWall;
        VectorLine line;
        W2DStructure structure;

        public static LineWidget Create(Vector3 start, Vector3 end, Vector3 dir, WallVec startWall, WallVec endWall)
        {
            LineWidget widget = BaseEntity.Create<LineWidget>("LineWidget");
            widget.go = widget.gameObject;
            widget.dir = dir;
            widget.startWall = startWall;
            widget.endWall = endWall;
            widget.collider = widget.go.AddComponent<BoxCollider>();
            widget.SetPoints(start, end);
            return widget;
        }

        /// <summary>
        /// Moves the line, and its collider with it.
        /// </summary>
        public void SetPoints(Vector3 start, Vector3 end)
        {
            this.start = start;
            this.end = end;
            VectorLine.Destroy(ref line);
            line = new VectorLine("DimensionLine", new List<Vector3> { start, end }, 2f);
            line.Draw3D();
            line.rectTransform.SetParent(go.transform, false);
            collider.center = (start + end) / 2f;
        }

        public void AddSelectableHandleOnStructure(SketchStructure sketcher)
        {
            structure = sketcher;
            if (!sketcher.selectables.Contains(GetSelectable()))
                sketcher.selectables.Add(GetSelectable());
        }

        public Selectable GetSelectable()
        {
            return entity.GetSelectable();
        }

        /// <summary>
        /// Takes away the line and what selects it; the widget's object stays.
        /// </summary>
        public void Destroy()
        {
            VectorLine.Destroy(ref line);
            if (structure != null)
                structure.selectables.Remove(GetSelectable());
        }
    }
}
