using UnityEngine;

namespace Walkthrough2D.Preview
{
    /// <summary>
    /// Interim until part 7 joins PreviewController.cs: the preview is on when the program is in
    /// the preview mode.
    /// </summary>
    public class PreviewController : MonoBehaviour
    {
        public bool isOnPreviewMode
        {
            get { return CameraController.self.modeStatus == (int)CModes.preview; }
        }
    }
}
