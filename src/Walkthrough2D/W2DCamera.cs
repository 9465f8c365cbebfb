/*
 * Wraps a Unity camera for 2D views. The orthographic size and position read and write straight
 * through to the camera and its transform, with nothing cached.
 */
using UnityEngine;

namespace Walkthrough2D
{
    /// <summary>
    /// The camera of a 2D view.
    /// </summary>
    public class W2DCamera
    {
        public Camera unityCamera;

        public W2DCamera(Camera camera)
        {
            unityCamera = camera;
        }

        public float orthographicSize
        {
            get { return unityCamera.orthographicSize; }
            set { unityCamera.orthographicSize = value; }
        }

        public Vector3 position
        {
            get { return unityCamera.transform.position; }
            set { unityCamera.transform.position = value; }
        }
    }
}
