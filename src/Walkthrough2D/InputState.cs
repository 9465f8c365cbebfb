using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Walkthrough2D
{
    /// <summary>
    /// The pointer as the runners of a 2D view see it in a frame: a click cycle runs from the
    /// press to the release.
    /// </summary>
    public class InputState
    {
        /// <summary>
        /// Pixels the pointer must move, in a frame or from where it was pressed, to drag.
        /// </summary>
        public const float DRAG_THRESHOLD = 5f;

        public PointerEventData pointer;
        public float rawMouseScroll;

        public bool clickStart;
        public bool clickDown;
        public bool clickEnd;
        public bool didDrag;
        public float clickDownTime;
        public bool onMultiSelectKey;

        public bool wasClickStartOverUI;
        public bool wasClickDownOverUI;
        public bool wasClickUpOverUI;
        public List<RaycastResult> clickStartRaycastResults = new List<RaycastResult>();

        public Vector3 clickStartScreenPosition;
        public Vector3 clickCurrentScreenPosition;
        public Vector3 clickUpScreenPosition;
        public Vector3 deltaScreenPosition;
        public Vector3 clickCurrentWorldPosition;
        public Vector3 deltaWorldPosition;

        /// <summary>
        /// Whether the last frame was within a click cycle, from its press to before its release.
        /// </summary>
        public bool clickCycleActive
        {
            get { return clickStart || clickDown; }
        }

        /// <summary>
        /// Whether the click cycle started or ended over the interface.
        /// </summary>
        public bool clickCycleOverUI
        {
            get { return wasClickStartOverUI || wasClickUpOverUI; }
        }

        public bool isDragging
        {
            get { return deltaScreenPosition.magnitude > DRAG_THRESHOLD; }
        }

        public bool isDeltaFromStartDrag
        {
            get { return (clickCurrentScreenPosition - clickStartScreenPosition).magnitude > DRAG_THRESHOLD; }
        }
    }
}
