/*
 * Fills the shared InputState once per frame from ApexTouch, the mouse wheel and the shift keys,
 * and the selection, click and drag updaters then read it. Values tied to a click cycle, such as
 * wasClickStartOverUI and didDrag, carry across frames until the cycle ends, while the over-UI
 * flags for press and release are reset every frame.
 */
using Walkthrough2D;
using Walkthrough2D.Sketch;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Walkthrough2D
{
    public class SetInputState : IUpdateWalkthrough2D
    {
        public void Update(W2DStructure structure)
        {
            //Careful not to make this class a IUI interface
            //We need state getting updated on click disallowed cases.
            bool isOverUI = CameraController.self.IsOverUI();
            // During a pinch the method exits before changing any input state, so every field
            // keeps last frame's value, scroll included.
            if (structure.zoomPanState.onPinch)
            {
                return;
            }
            structure.input.rawMouseScroll = Input.GetAxis("Mouse ScrollWheel");

            InputState state = structure.input;
            if (state.pointer == null) {
                state.pointer = new PointerEventData(EventSystem.current);
            }
            
            //Needed every frame
            if (!state.clickCycleActive)
            {
                // didDrag and the start-over-UI flag are reset only outside a click cycle, so they
                // hold from press to release.
                state.didDrag = false;
                state.wasClickStartOverUI = false;
            }

            //Needed only once per frame
            state.wasClickDownOverUI = false;
            state.wasClickUpOverUI = false;

            //Needed every frame
            state.clickStart = ApexTouch.touchBegan;
            state.clickEnd = ApexTouch.touchEnded;
            state.clickDown = ApexTouch.isTouching;
            state.clickCurrentScreenPosition = ApexTouch.touchPos;

            if (ApexTouch.touchBegan) {
                state.clickDownTime = 0;

                //Needed only once per click cycle
                state.wasClickStartOverUI = isOverUI;
                // These start-of-click raycast hits are what OverrideClickOverUI walks to decide
                // whether a dimension label was pressed.
                state.clickStartRaycastResults = EventSystem.current.RaycastAll();
                state.clickStartScreenPosition = ApexTouch.touchPos;
            }

            if (ApexTouch.isTouching) {
                state.clickDownTime += Time.deltaTime;
                state.wasClickDownOverUI = isOverUI;
                state.deltaScreenPosition = ApexTouch.deltaPos;
                state.clickCurrentWorldPosition = structure.GetWorldClickPosition(state.clickCurrentScreenPosition);
                // The world delta is the difference between the world points under the current and
                // previous touch positions, not a projection of the screen delta.
                state.deltaWorldPosition = state.clickCurrentWorldPosition - structure.GetWorldClickPosition(ApexTouch.prevTouchPos);
                // didDrag stays true once set: if any frame of the cycle counts as dragging, it
                // remains true until the cycle ends.
                state.didDrag |= state.isDragging || state.isDeltaFromStartDrag;
            }

            if (ApexTouch.touchEnded) {
                state.wasClickUpOverUI = isOverUI;
                state.clickUpScreenPosition = ApexTouch.touchPos;
            }

            //Other states
            state.onMultiSelectKey = Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift) ;
        }
    }
}
