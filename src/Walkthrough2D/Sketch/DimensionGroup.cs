using System.Collections.Generic;
using UnityEngine;

namespace Walkthrough2D.Sketch
{
    /// <summary>
    /// The dimension labels of the sketch, under a holder on the interface's canvas.
    /// </summary>
    public class DimensionGroup
    {
        public GameObject holder;
        public readonly List<Dimension2D> dimensions = new List<Dimension2D>();

        public void Add(Dimension2D dimension)
        {
            if (holder == null)
            {
                holder = new GameObject("DimensionLabels", typeof(RectTransform));
                holder.transform.SetParent(CameraController.self.newCanvasGr.transform, false);
            }
            dimension.transform.SetParent(holder.transform, true);
            dimensions.Add(dimension);
        }

        /// <summary>
        /// Whether the object is one of the group's labels or a part of one.
        /// </summary>
        public bool IsDimension(GameObject go)
        {
            Dimension2D dimension = go.GetComponentInParent<Dimension2D>();
            return dimension != null && dimensions.Contains(dimension);
        }

        public void DestroyObject(Dimension2D dimension)
        {
            dimensions.Remove(dimension);
            Object.Destroy(dimension.gameObject);
        }
    }
}
