using UnityEngine;

namespace Walkthrough2D
{
    /// <summary>
    /// An image of the preferences (a logo or a watermark) placed flat on the preview: kept at the
    /// same place on screen as the camera moves, turned and scaled as the user sets it.
    /// </summary>
    public class ImageReference : MonoBehaviour
    {
        public Texture2D image;
        /// <summary>
        /// Where the image sits, as fractions of the screen's width and height.
        /// </summary>
        public Vector2 ratioPos;
        public float angle;
        public float scale = 1f;
        public bool isWidgetsShown = true;
        public bool isMovable = true;
        public Camera previewCamera;

        public void UpdatePosition()
        {
            Vector3 screen = new Vector3(ratioPos.x * Screen.width, ratioPos.y * Screen.height, previewCamera.transform.position.y);
            transform.position = previewCamera.ScreenToWorldPoint(screen);
            transform.rotation = Quaternion.Euler(0f, angle, 0f);
            transform.localScale = Vector3.one * scale;
        }
    }
}
