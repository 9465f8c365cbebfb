using System.Collections.Generic;
using UnityEngine;
using Vectrosity;

namespace Walkthrough2D.Sketch
{
    /// <summary>
    /// The help lines that line up what is drawn in the sketch, drawn with the sketch camera.
    /// </summary>
    public class HelpLinesPool
    {
        public readonly Camera camera;
        public readonly List<VectorLine> lines = new List<VectorLine>();

        public HelpLinesPool(Camera camera)
        {
            this.camera = camera;
        }

        public void Redraw()
        {
            VectorLine.SetCamera3D(camera);
            foreach (VectorLine line in lines)
            {
                line.Draw3D();
            }
        }
    }
}
