using UnityEngine;

namespace Walkthrough2D
{
    /// <summary>
    /// Makes the view's orthographic camera, which sees only the view's layers, and the camera
    /// that keeps the view's first framing.
    /// </summary>
    public class CreateCamera : IGenerateWalkthrough2D
    {
        private string _name;
        private string[] _layers;

        public CreateCamera(string name, string[] layers)
        {
            _name = name;
            _layers = layers;
        }

        public void Generate(W2DStructure structure)
        {
            structure.camera = new W2DCamera(Make(_name));
            structure.initialCam = new W2DCamera(Make(_name + "-Initial"));
            structure.initialCam.unityCamera.enabled = false;
        }

        Camera Make(string name)
        {
            Camera camera = new GameObject(name).AddComponent<Camera>();
            camera.orthographic = true;
            camera.cullingMask = LayerMask.GetMask(_layers);
            return camera;
        }
    }
}
