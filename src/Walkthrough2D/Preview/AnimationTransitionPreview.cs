/*
 * When a preview is generated, records the program camera's position and angles and its offset to
 * the preview camera. If the preview opens animated and is not already transitioning while active,
 * a coroutine then moves the preview camera from the program camera to its own place.
 */
using System.Collections;
using UnityEngine;

namespace Walkthrough2D.Preview
{
    /// <summary>
    /// Eases the preview's camera in from the program's camera when the preview opens animated;
    /// the preview is transitioning until it arrives.
    /// </summary>
    public class AnimationTransitionPreview : IGenerateWalkthrough2D
    {
        const float TRANSITION_TIME = 0.8f;

        public void Generate(W2DStructure structure)
        {
            // The structure must be a PreviewStructure; any other type leaves preview null for the
            // lines below.
            PreviewStructure preview = structure as PreviewStructure;
            Transform main = MainSystem.shared.mCamera.transform;
            preview.aerialViewPos = main.position;
            preview.startAngle = main.eulerAngles;
            preview.cameraOffset = structure.camera.position - main.position;
            preview.isTransitioning = preview.isTransitionAnimated && !preview.isTransitioningWhileActive;
            if (preview.isTransitioning)
                structure.controller.StartCoroutine(Transition(preview));
        }

        static IEnumerator Transition(PreviewStructure preview)
        {
            Transform camera = preview.camera.unityCamera.transform;
            Vector3 end = camera.position;
            Quaternion endRotation = camera.rotation;
            Quaternion startRotation = Quaternion.Euler(preview.startAngle);
            // Stops early if the preview's camera is gone.
            for (float t = 0f; t < TRANSITION_TIME && preview.camera != null; t += Time.deltaTime)
            {
                // Position grows linearly over 0.8 seconds: at t = 0.4 the camera is halfway along
                // the offset from the program camera.
                camera.position = preview.aerialViewPos + preview.cameraOffset * (t / TRANSITION_TIME);
                camera.rotation = Quaternion.Slerp(startRotation, endRotation, t / TRANSITION_TIME);
                yield return null;
            }
            // The loop ends with t just short of the end, so the final pose is set exactly here.
            if (preview.camera != null)
            {
                camera.position = end;
                camera.rotation = endRotation;
            }
            // Cleared even when the camera is gone, so the preview stops transitioning either way.
            preview.isTransitioning = false;
        }
    }
}
