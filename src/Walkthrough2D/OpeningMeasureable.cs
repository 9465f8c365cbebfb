/*
 * Places a single 2D dimension label along an opening. GenerateData measures from the opening's
 * world start point to its end point, puts the label at the midpoint converted to screen space,
 * and rotates it by the angle of the opening from the world X axis. Create must run before
 * Refresh, because Refresh uses the Dimension2D that Create stores.
 */
using UnityEngine;
using Walkthrough2D.Sketch;

namespace Walkthrough2D
{
    public class OpeningMeasureable : WalkthroughMeasurable
    {
        public Opening opening {
            get { return _rawOpening.opening; }
        }

        SketchStructure _sketcher;
        RawOpening _rawOpening;
        Dimension2D dimension2D;

        public OpeningMeasureable(SketchStructure sketcher, RawOpening rawOpening)
        {
            this._sketcher = sketcher;
            this._rawOpening = rawOpening;
        }

        public void Create()
        {
            dimension2D = Dimension2D.Create(GenerateData(), _sketcher.dimensionGroup);
        }

        public void Destroy() {
            if(this.dimension2D != null)
                _sketcher.dimensionGroup.DestroyObject(this.dimension2D);
        }

        public void Refresh()
        {
            this.dimension2D.Refresh(this.GenerateData());
        }

        DimensionMetaData GenerateData()
        {
            Vector3 startPt = this._rawOpening.opening.GetWorldStartPt();
            Vector3 endPt = this._rawOpening.opening.GetWorldEndPt();
            Vector3 dir = endPt - startPt; 

            // Half the length, so the center is the start plus half the length along the unit
            // direction; for start (0,0,0) and end (4,0,0) this gives offset 2 and center (2,0,0)
            // before projection.
            float offset = dir.magnitude / 2;
            dir.Normalize();

            Vector3 centerPt = dir * offset + startPt;
            centerPt = _sketcher.camera.unityCamera.WorldToScreenPoint(centerPt);

            float angle = Utils.Angle(Vector3.right, dir);

            return new DimensionMetaData(centerPt, startPt, endPt, angle, this,
                this._sketcher.camera.unityCamera, DimensionState.NORMAL);
        }
    }
}
