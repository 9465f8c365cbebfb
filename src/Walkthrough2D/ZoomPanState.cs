namespace Walkthrough2D
{
    /// <summary>
    /// The state of zooming and panning a 2D view: a pinch in progress, a zoom this frame, and
    /// the camera size the pinch started from.
    /// </summary>
    public class ZoomPanState
    {
        public bool onPinch;
        public bool isZooming;
        public float pinchStartSize;

        public void InitializePinch(W2DCamera camera)
        {
            onPinch = false;
            isZooming = false;
            pinchStartSize = camera.orthographicSize;
        }
    }
}
