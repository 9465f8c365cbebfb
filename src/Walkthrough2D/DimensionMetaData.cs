using UnityEngine;

namespace Walkthrough2D
{
    /// <summary>
    /// What a dimension label shows and where: a length between two world points, written at a
    /// screen point and turned by an angle.
    /// </summary>
    public class DimensionMetaData
    {
        public Vector3 screenCentre;
        public Vector3 worldStart;
        public Vector3 worldEnd;
        public float angle;
        public WalkthroughMeasurable owner;
        public Camera camera;
        public DimensionState state;

        public DimensionMetaData(Vector3 screenCentre, Vector3 worldStart, Vector3 worldEnd, float angle, WalkthroughMeasurable owner, Camera camera, DimensionState state)
        {
            this.screenCentre = screenCentre;
            this.worldStart = worldStart;
            this.worldEnd = worldEnd;
            this.angle = angle;
            this.owner = owner;
            this.camera = camera;
            this.state = state;
        }

        public float length
        {
            get { return (worldEnd - worldStart).magnitude; }
        }
    }
}
