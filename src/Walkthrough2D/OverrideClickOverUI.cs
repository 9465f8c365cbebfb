/*
 * Decides whether a click that began over UI should still reach the sketch. It walks the UI
 * raycast hits captured when the click started and clears wasClickStartOverUI if a dimension label
 * is hit before the on-screen keyboard, the toolbar or an open settings view. Only the first
 * matching hit in the list decides the outcome.
 */
using System.Xml.Serialization;
using Walkthrough2D;
using Walkthrough2D.Sketch;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Walkthrough2D
{
    public class OverrideClickOverUI : IUpdateWalkthrough2D
    {
        public void Update(W2DStructure structure)
        {
            InputState input = structure.input;
            SketchStructure sketcher = structure as SketchStructure;
            if (sketcher == null)
                return;
            // wasClickStartOverUI and clickStartRaycastResults are recorded together by
            // SetInputState on the frame the touch began.
            if (input.wasClickStartOverUI)
            {
                //Find what UI element we clicked
                Transform toolBarTransform = Toolbar.self.transform;
                SettingsController settingsController = CameraController.self.settings;
                OnScreenKeyboard onScreenKeyboard = CameraController.self.onScreenKeyboard;

                List<RaycastResult> raycastResults = input.clickStartRaycastResults;
                // Hits are checked in list order; reaching the keyboard, the toolbar or an open
                // settings panel first ends the search with the click still counted as over UI.
                foreach (var raycast in raycastResults) {
                    if (raycast.gameObject == null)
                        continue;
                    Transform raycastTransform = raycast.gameObject.transform;
                    if (raycastTransform.IsChildOf(onScreenKeyboard.transform))
                    {
                        break;
                    }
                    if (raycastTransform.IsChildOf(toolBarTransform))
                    {
                        break;
                    }
                    if (settingsController.isOpen)
                    {
                        if (raycastTransform.IsChildOf(settingsController.viewTransform))
                        {
                            break;
                        }
                    }
                    
                    if(sketcher.dimensionGroup.IsDimension(raycast.gameObject))
                    {
                        // A dimension label counts as part of the sketch, so clearing the flag
                        // lets later updaters treat the click as a scene click.
                        input.wasClickStartOverUI = false;
                        break;
                    }
                }
            }
        }
    }
}
