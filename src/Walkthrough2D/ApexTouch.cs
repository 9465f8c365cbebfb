using UnityEngine;

namespace Walkthrough2D
{
    /// <summary>
    /// The pointer of the mouse or the first finger, and a second finger, as read from the input
    /// this frame; Update keeps where the pointer was the frame before.
    /// </summary>
    public static class ApexTouch
    {
        static Vector3 lastPos;

        public static Vector3 prevTouchPos { get; private set; }

        public static bool touchBegan
        {
            get { return Input.GetMouseButtonDown(0) || Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began; }
        }

        public static bool touchBegan2
        {
            get { return Input.touchCount > 1 && Input.GetTouch(1).phase == TouchPhase.Began; }
        }

        public static bool touchEnded
        {
            get { return Input.GetMouseButtonUp(0) || Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Ended; }
        }

        public static bool isTouching
        {
            get { return Input.GetMouseButton(0) || Input.touchCount > 0; }
        }

        public static Vector3 touchPos
        {
            get { return Input.touchCount > 0 ? (Vector3)Input.GetTouch(0).position : Input.mousePosition; }
        }

        public static Vector3 deltaPos
        {
            get { return touchPos - prevTouchPos; }
        }

        /// <summary>
        /// Once a frame, before the views read the pointer; a touch that begins has not moved yet.
        /// </summary>
        public static void Update()
        {
            prevTouchPos = touchBegan ? touchPos : lastPos;
            lastPos = touchPos;
        }
    }
}
