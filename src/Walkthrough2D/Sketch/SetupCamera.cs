using UnityEngine;

namespace Walkthrough2D.Sketch
{
    /// <summary>
    /// Frames a 2D view's camera on a storey, looking straight down with +z up the screen.
    /// </summary>
    public static class SetupCamera
    {
        /// <summary>
        /// Room left round the storey, as a share of its size.
        /// </summary>
        const float MARGIN = 1.1f;
        const float HEIGHT_ABOVE = 50f;
        /// <summary>
        /// The share of the view's height that the toolbar covers at the top.
        /// </summary>
        const float TOOLBAR_SHARE = 0.05f;

        public static void SetOrthographicSizeAndOrientation(W2DStructure sketcher, Bounds bounds)
        {
            Camera camera = sketcher.camera.unityCamera;
            camera.orthographic = true;
            camera.transform.rotation = Quaternion.Euler(90f, 0f, 0f);
            float size = Mathf.Max(bounds.extents.z, bounds.extents.x / camera.aspect) * MARGIN;
            sketcher.camera.orthographicSize = size > 0f ? size : 5f;
        }

        public static void SetAerialViewPos(W2DStructure sketcher, Bounds bounds, ref Vector3 aerialViewPos)
        {
            aerialViewPos = new Vector3(bounds.center.x, bounds.max.y + HEIGHT_ABOVE, bounds.center.z);
        }

        /// <summary>
        /// Centres the storey in the part of the view below the toolbar, and puts the camera
        /// there.
        /// </summary>
        public static void SetAerialViewPosOffsetZ(W2DCamera camera, ref Vector3 aerialViewPos)
        {
            aerialViewPos.z += camera.orthographicSize * TOOLBAR_SHARE;
            camera.position = aerialViewPos;
        }

        public static void SetRenderProperty(Camera camera, float depth)
        {
            camera.depth = depth;
        }

        /// <summary>
        /// Keeps the framing, to go back to it.
        /// </summary>
        public static void SetInitialViewCamera(W2DCamera initialCam, W2DCamera camera, Transform parent)
        {
            initialCam.unityCamera.orthographic = true;
            initialCam.unityCamera.transform.rotation = camera.unityCamera.transform.rotation;
            initialCam.position = camera.position;
            initialCam.orthographicSize = camera.orthographicSize;
        }
    }
}
