/*
 * Clears the sketch selection when a touch begins over UI, unless some UI object under the pointer
 * is exempt. An object is exempt if it sits under a selection menu or on one of three named
 * layers. The structure is cached only for the span of one Update call.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Walkthrough2D.Sketch
{
    public class UpdateDeselectObjectsFlags : IUpdateWalkthrough2D
    {
        SketchStructure _sketchStructure;

        public void Update(W2DStructure structure)
        {
            _sketchStructure = structure as SketchStructure;

            if ((ApexTouch.touchBegan || ApexTouch.touchBegan2) && CameraController.self.IsOverUI())
            {
                if (!ArePointerUIGameObjectsExempted())
                {
                    FlagDeselectAllSelectedObjects();
                }
            }

            _sketchStructure = null;
        }

        bool ArePointerUIGameObjectsExempted()
        {
            var UIGameObjectsOfPointer = GetCurrentUIEventSystemPointerGameObjects();
            // Null means nothing was hit, which counts as not exempt, so the selection is cleared.
            if (UIGameObjectsOfPointer == null)
            {
                return false;
            }

            for (int i = 0, n = UIGameObjectsOfPointer.Length; i < n; ++i)
            {
                if (IsPointerUIGameObjectExempted(UIGameObjectsOfPointer[i]))
                {
                    return true;
                }
            }

            return false;
        }

        bool IsPointerUIGameObjectExempted(GameObject go)
        {
            int mask = LayerMask.GetMask("Dimension", "OSK", "SketchDeselectExempted");
            // OR-ing the object's layer bit into the mask leaves the mask unchanged only when that
            // layer is already in it; a layer outside the three changes the value, so the check
            // fails.
            return go.GetComponentInParent<SelectionMenuManager>() || ((mask | (1 << go.layer)) == mask);
        }

        GameObject[] GetCurrentUIEventSystemPointerGameObjects()
        {
            var pointerData = new PointerEventData(EventSystem.current);
            pointerData.position = Input.mousePosition;
            var raycastResults = new List<RaycastResult>();
            EventSystem.current.RaycastAll(pointerData, raycastResults);

			GameObject[] resultArray = null;

			// When the event system hits nothing, each active touch is raycast against the canvas
			// raycaster, and the hits from every touch are collected.
			if (raycastResults.Count == 0) {
				for( int i = 0; i < Input.touchCount; ++ i ) {
					var t = Input.GetTouch( i );
					var d = new PointerEventData( null );
					d.position = t.position;
					CameraController.self.newCanvasGr.Raycast( d, raycastResults );
				}
			}

            if (raycastResults.Count > 0)
            {
                resultArray = new GameObject[raycastResults.Count];
                for (int i = 0; i < raycastResults.Count; i++)
                {
                    resultArray[i] = raycastResults[i].gameObject;
                }
            }

            return resultArray;
        }

        void FlagDeselectAllSelectedObjects()
        {
            _sketchStructure.ClearSelectedObjects();
        }
    }
}
