using UnityEngine;

namespace Walkthrough2D.Preview
{
    /// <summary>
    /// Points the preview's camera straight down at the plans, with north up, on a white ground.
    /// </summary>
    public class SetupPreviewCamera : IGenerateWalkthrough2D
    {
        public void Generate(W2DStructure structure)
        {
            foreach (W2DCamera camera in new[] { structure.camera, structure.initialCam })
            {
                camera.unityCamera.transform.rotation = Quaternion.Euler(90f, 0f, 0f);
                camera.unityCamera.backgroundColor = Color.white;
            }
        }
    }
}
