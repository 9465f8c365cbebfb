/*
 * Lays out a building's storeys side by side for a 2D preview, fits the orthographic preview
 * camera to them, and keeps that fit current. Generate does the work only when the target has
 * walls. InitializeStoreys measures each storey and creates its floor label, SetStoreyPosition
 * places the storeys on a grid, SetFloorNameBounds lines up the labels, and
 * SetCameraSizeAndPosition sizes the camera from the combined collider bounds. After that, the
 * aspect-ratio events and the capture callback reuse the same fit. An animated fit advances
 * through the static UpdateTransitions, which reaches the last generated instance through self.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

namespace Walkthrough2D.Preview
{
    public class SetupPreviewLayout : IGenerateWalkthrough2D, ICleanWalkthrough2D
    {
        /// <summary>
        /// The most storeys placed in a grid row along x.
        /// </summary>
        const int maxColumn = 5;
        /// <summary>
        /// Gaps added to each half-extent when spacing grid cells, spaceX along x and spaceY along
        /// z; GetMaxExtents3D counts them once between neighbouring columns or rows.
        /// </summary>
        const float spaceX = 1f;
        const float spaceY = 2f;
        /// <summary>
        /// Seconds that both camera animations take to reach a new size and position.
        /// </summary>
        const float cameraTransitionTime = 0.8f;
        /// <summary>
        /// When set, the next UpdateCamera animates to the new fit instead of snapping to it;
        /// SetCameraSizeAndPosition clears the flag after every fit, so one setting covers one
        /// refit.
        /// </summary>
        public static bool wantTransition = false;

        /// <summary>
        /// The last instance to run Generate; UpdateTransitions does nothing while this is null.
        /// </summary>
        static SetupPreviewLayout self;

        PreviewStructure _previewStructure;
        PreviewController pcontroller;
        List<FloorName> floorNames = new List<FloorName>();
        List<W2DStructure> storeyStructures = new List<W2DStructure>();
        AnimateVector animCamPos = new AnimateVector();
        AnimateValue animOrthoSize = new AnimateValue();

        /// <summary>
        /// The last size applied to the camera; it is the start value of an animated fit and the
        /// fallback size in GetCameraPosition.
        /// </summary>
        float originalOrthographicSize = 1f;
        /// <summary>
        /// Canvas rect height and area-panel layout height, both read in Generate; their ratio
        /// turns the label strip below the plans into world units.
        /// </summary>
        float previewCanvasHeight = 1f;
        float previewCanvasAreaHeight = 1f;
        /// <summary>
        /// Extra canvas height added to the layout height when room is reserved for the area
        /// labels.
        /// </summary>
        float spacing = 40f;

        /// <summary>
        /// Per-axis maxima over all storeys, all reset in InitializeStoreys: mesh half-extents in
        /// maxBounds, collider sizes in maxSize, and in max3DBounds the collider half-extents with
        /// x and z both set to the larger of the two.
        /// </summary>
        Vector3 max3DBounds;
        Vector3 maxBounds;
        Vector3 maxSize;
        Vector3 maxCenter = Vector3.zero;


        /// <summary>
        /// Holder of all preview objects; its colliders give the bounds that the camera is fitted
        /// to.
        /// </summary>
        Transform boundTransform;
        bool hasStorey;
        public void Generate(W2DStructure structure)
        {
            // Set before anything else so the static UpdateTransitions drives this instance's
            // animations.
            self = this;
            _previewStructure = structure as PreviewStructure;
            boundTransform = structure.globalHolder.transform;
            storeyStructures = _previewStructure.storeyStructures;

            Transform area = SetupPropertyAreaValues.MonoPropertyAreaUIHandler.instance.previewCanvas.transform;
            previewCanvasHeight = (area as RectTransform).rect.size.y;
            previewCanvasAreaHeight = SetupPropertyAreaValues.MonoPropertyAreaUIHandler.instance.layoutHeight;

            // The true argument also counts walls on inactive objects, so a target whose walls are
            // hidden still gets laid out.
            Wall[] walls = structure.target.GetComponentsInChildren<Wall>(true);
            // Without walls, nothing is laid out, no capture callback is wired and no aspect-ratio
            // handlers are subscribed.
            hasStorey = walls.Length > 0;

            if (hasStorey)
            {
                // The order matters: grid positions and floor names use maxBounds from
                // InitializeStoreys, and the camera fit measures colliders only after the
                // storeys have moved.
                InitializeStoreys();

                SetStoreyPosition();

                SetFloorNameBounds();

                Bounds bound = GetTotalBounds(boundTransform);

                SetCameraSizeAndPosition(bound);

                ObjectRefresh();

                SetFloorNameFontSize();

                pcontroller = _previewStructure.controller as PreviewController;
                // Capture requests from the controller now run OnCapturePreview on this instance.
                pcontroller.OnCapturePreview = OnCapturePreview;

                // Removing each handler before adding it keeps a single subscription when Generate
                // runs again on the same instance.
                AspectRatioHandler.OnChangeAspectRatioUpdate -= UpdateCamera;
                AspectRatioHandler.OnChangeAspectRatioUpdate += UpdateCamera;
                AspectRatioHandler.OnChangeAspectRatio -= UpdateRoomName;
                AspectRatioHandler.OnChangeAspectRatio += UpdateRoomName;
            }
        }

        /// <summary>
        /// The refit handlers go with the preview's objects; the next Generate subscribes them again.
        /// </summary>
        public void Clean(W2DStructure structure)
        {
            AspectRatioHandler.OnChangeAspectRatioUpdate -= UpdateCamera;
            AspectRatioHandler.OnChangeAspectRatio -= UpdateRoomName;
        }

        /// <summary>
        /// Before a capture, hides the selection outline of every selectable that is not in
        /// selectedObjects, and hides every highlight, so only the kept selection appears in the
        /// image.
        /// </summary>
        void DisableHighlight()
        {
            var allSelectables = _previewStructure.selectables;
            var selectedObjects = _previewStructure.selectedObjects;
            for (int i = 0, counti = allSelectables.Count; i < counti; i++)
            {
                Selectable go = allSelectables[i];
                if (go.select.isSelected && !selectedObjects.Contains(go))
                    go.select.Hide();

                if (go.highlight.isHighlighted)
                    go.highlight.Hide();
            }
        }

        /// <summary>
        /// Refits to the current bounds, animated only if wantTransition is set, then rescales the
        /// labels to the new camera.
        /// </summary>
        void UpdateCamera()
        {
            Bounds bound = GetTotalBounds(boundTransform);

            SetCameraSizeAndPosition(bound, wantTransition);

            SetFloorNameFontSize();
        }

        /// <summary>
        /// Refreshes every room label on every storey so the labels follow aspect-ratio and camera
        /// changes.
        /// </summary>
        void UpdateRoomName()
        {
            foreach (var ss in _previewStructure.storeyStructures)
            {
                foreach (var lb in ss.roomLabels)
                {
                    lb.Refresh();
                }
            }
        }


        /// <summary>
        /// Fits the camera and the area panel for capture in this frame, clears the capture flags,
        /// then fits again in the next frame with the normal panel.
        /// </summary>
        void OnCapturePreview()
        {
            DisableHighlight();
            UpdateCamera();

            if (pcontroller.OnCapture3DPreview != null)
                pcontroller.OnCapture3DPreview();

            // Hide followed by Show, both passing the capture flag, leaves the panel active, turns
            // its layout group on only in capture mode and sets the disclaimer to match.
            SetupPropertyAreaValues.MonoPropertyAreaUIHandler.instance.Hide(_previewStructure.isCapturePreviewMode);
            SetupPropertyAreaValues.MonoPropertyAreaUIHandler.instance.Show(_previewStructure.isCapturePreviewMode);
            _previewStructure.CapturePreviewMode();
            // Both flags are cleared before the next frame, so the refit below sizes the camera
            // with modifiedWidth and modifiedHeight instead of the full width and height.
            _previewStructure.isCapturePreviewMode = false;
            _previewStructure.isExporPreview = false;

            Utils.CallMethodNextFrame(() =>
            {
                UpdateCamera();

                if (pcontroller.OnCapture3DPreview != null)
                    pcontroller.OnCapture3DPreview();

                SetupPropertyAreaValues.MonoPropertyAreaUIHandler.instance.Show();
            });
        }

        /// <summary>
        /// Measures each storey and creates its floor label in storey order; this fills floorNames
        /// and the max fields that layout and camera fitting read later.
        /// </summary>
        void InitializeStoreys()
        {
            floorNames.Clear();

            maxBounds = Vector3.zero;
            maxSize = Vector3.zero;
            max3DBounds = Vector3.zero;
            maxCenter = Vector3.zero;

            for (int i = 0; i < storeyStructures.Count; i++)
            {
                W2DStructure stStruct = storeyStructures[i];
                Storey storey = stStruct.target.GetComponent<Storey>();

                Transform storeyTransform = stStruct.storey.view2D.transform;
                Bounds storeyBound = GetTotalBounds(storeyTransform);

                Bounds totalMeshBounds = TotalMeshBounds(stStruct.wallHolder.transform);
                // Taken per axis across storeys; for example, mesh extents of (4, 1, 2) and (3, 1,
                // 5) give (4, 1, 5).
                maxBounds = Vector3.Max(maxBounds, totalMeshBounds.extents);
                maxSize = Vector3.Max(maxSize, storeyBound.size);

                // Tracks the z centre farthest from zero on either side.
                maxCenter = GetMaxCenter(totalMeshBounds.center);

                FloorName floorNameObject = FloorName.Create(storey);
                floorNameObject.SetTransform(stStruct.floorNameHolder.transform);
                // The label starts at the mesh centre of the storey's main layer, with the plan's
                // z becoming the label's y.
                floorNameObject.SetPosition(ConvertXZIntoXY(TotalMeshBounds(stStruct.layers.mainLayer).center));
                floorNameObject.SetName(storey.name);

                // Using the larger of x and z for both axes makes max3DBounds.x and max3DBounds.z
                // equal.
                float maxExtentXZ = Mathf.Max(storeyBound.extents.x, storeyBound.extents.z);
                Vector3 storey3DBound = new Vector3(maxExtentXZ, storeyBound.extents.y, maxExtentXZ);
                max3DBounds = Vector3.Max(max3DBounds, storey3DBound);

                floorNames.Add(floorNameObject);
            }
        }


        //Positioning algorithm
        //Minimize mesh interconnection among storeys
        //And place boundingbox next to each other (dont mind about mesh) 
        void SetStoreyPosition()
        {
            // storeyStructures refers to the preview's own list, so this reverses that list in
            // place; after the reversal, the storey at index 0 takes the first cell.
            storeyStructures.Reverse();

            int columnCount = Mathf.Min(storeyStructures.Count, maxColumn);
            // With 5 per row: 3 storeys give 1 row of 3, 5 storeys give 1 row, and 7 give 2 rows.
            int rowCount = (storeyStructures.Count + maxColumn - 1) / maxColumn;

            // Cells are 2·(maxBounds.x + spaceX) apart. For example, maxBounds.x = 4 with 3
            // columns gives a step of 10 and xStart = 7.5, so x is -7.5, 2.5 and 12.5.
            float xStart = (maxBounds.x + spaceX) * columnCount / 2;
            float zStart = (maxBounds.z + spaceY) * rowCount / 2;

            int storeyIndex = 0;
            for (int j = 0; j < rowCount; j++)
            {
                //setting z
                float z = j * ((maxBounds.z + spaceY) * 2) - zStart;
                for (int i = 0; i < columnCount; i++)
                {
                    //setting x
                    float x = i * ((maxBounds.x + spaceX) * 2) - xStart;

                    if (storeyIndex < storeyStructures.Count)
                    {
                        W2DStructure stStruct = storeyStructures[storeyIndex];
                        StoreyReference storey = stStruct.storey;
                        Storey data = stStruct.target.GetComponent<Storey>();

                        // z is negated, so each later row sits further toward negative z.
                        Vector3 storeyPosition = new Vector3(x, 0, -z);
                        // A stored storey2Dposition replaces the grid cell; a stored value of
                        // exactly zero counts as unset.
                        storeyPosition = data.storey2Dposition == Vector3.zero ? storeyPosition : data.storey2Dposition;

                        Bounds meshBound = TotalMeshBounds(stStruct.layers.mainLayer);
                        Vector3 meshCenter = meshBound.center;
                        meshCenter.y = 0;

                        // Subtracting the flattened mesh centre puts the plan's centre, not its
                        // pivot, on the chosen point.
                        Vector3 target = storeyPosition - meshCenter;
                        storey.SetupPosition(target, storeyPosition);
                        storeyIndex++;
                    }
                }
            }
        }

        void SetFloorNameBounds()
        {
            float height = 1;
            for (int i = 0; i < floorNames.Count; i++)
            {
                FloorName floorName = floorNames[i];
                Vector3 floorNamePos = W2DUtils.GetTransform(floorName).localPosition;
                // Every label sits one unit below the largest extent measured from its own plan's
                // centre, by which its holder is shifted, so they line up across the grid.
                floorNamePos.y -= maxBounds.z + height;
                floorName.SetPosition(floorNamePos);
                floorName.SetFontScaleFactor(_previewStructure.camera);
                floorName.SetRectSize(maxSize);
            }
        }

        /// <summary>
        /// The font scale is taken from the camera, so this has to run after every change to the
        /// camera's size or position.
        /// </summary>
        void SetFloorNameFontSize()
        {
            for (int i = 0; i < floorNames.Count; i++)
            {
                FloorName floorName = floorNames[i];
                floorName.SetFontScaleFactor(_previewStructure.camera);
            }
        }

        /// <summary>
        /// Replaces maxCenter.z with center.z when its magnitude is larger, keeping the sign; x and
        /// y are left unchanged. For example, after -3, a centre of 2 is ignored and 4 replaces it.
        /// A centre of 0 never replaces the value.
        /// </summary>
        Vector3 GetMaxCenter(Vector3 center)
        {
            if (center.z > 0)
            {
                if (center.z > Mathf.Abs(maxCenter.z))
                    maxCenter.z = center.z;
            }
            else
            {
                if (-center.z > Mathf.Abs(maxCenter.z))
                    maxCenter.z = center.z;
            }

            return maxCenter;
        }

        Bounds TotalMeshBounds(Transform parent)
        {
            return MmCamera.GetStructureBounds(parent);
        }
        /// <summary>
        /// The box starts at the origin with zero size, so the result always contains the world
        /// origin, and with no colliders it is an empty box there. Colliders on inactive objects
        /// are included; objects whose name contains "handle" are skipped.
        /// </summary>
        Bounds GetTotalBounds(Transform parent)
        {
            Collider[] cols = parent.GetComponentsInChildren<Collider>(true);
            Bounds bound = new Bounds(Vector3.zero, Vector3.zero);
            foreach (Collider wc in cols)
            {
                if (wc.gameObject.name.Contains("handle")) continue;
                bound.Encapsulate(wc.bounds);
            }
            return bound;
        }


        /// <summary>
        /// Fits the bounds into the screen area minus half of the label strip, sized by height when
        /// the area is wider than the bounds and by width otherwise. For example: a 1600 by 900
        /// area on a 900 px screen with a 172.62 px strip leaves 813.69, an aspect of 1.97; bounds
        /// extents of 10 by 5 (aspect 2) take the width branch, 10/1600·900 = 5.625, and dividing
        /// by 0.9 gives 6.25.
        /// </summary>
        float GetCameraOrtograhicSize(bool is3D = false)
        {
            float size = 0;

            // Capture mode measures against the full width and height; otherwise the modified
            // sizes are used.
            float modHeight = _previewStructure.isCapturePreviewMode ? AspectRatioHandler.height : AspectRatioHandler.modifiedHeight;
            float modWidth = _previewStructure.isCapturePreviewMode ? AspectRatioHandler.width : AspectRatioHandler.modifiedWidth;

            Bounds tryBounds = GetTotalBounds(boundTransform);
            // With is3D, the extents come from the grid estimate in GetMaxExtents3D rather than
            // from the colliders.
            Vector2 boundExtents = (is3D) ? GetMaxExtents3D().To2D() : tryBounds.extents.To2D();
            Vector2 aspectScreenArea = new Vector2(modWidth, modHeight);

            float labelHeight = previewCanvasAreaHeight + spacing;
            float scaleFactor = modHeight / Screen.height;

            aspectScreenArea.y -= (labelHeight * scaleFactor) / 2;

            float areaAspectFactor = aspectScreenArea.x / aspectScreenArea.y;
            float overallAspectFactor = boundExtents.x / boundExtents.y;

            if (areaAspectFactor > overallAspectFactor)
            {
                size = boundExtents.y / aspectScreenArea.y * Screen.height;
            }
            else
            {
                size = (boundExtents.x / (modWidth)) * Screen.height;
            }

            return size = (size / 0.9f);
        }

        /// <summary>
        /// Estimates the extents of the storey grid for the 3D preview from max3DBounds, the grid
        /// counts and the gaps, then stretches the shorter axis by the ratio of the mesh extents.
        /// </summary>
        Vector3 GetMaxExtents3D()
        {
            int columnCount = Mathf.Min(storeyStructures.Count, maxColumn);
            int rowCount = (storeyStructures.Count + maxColumn - 1) / maxColumn;

            float spaceWidth = (columnCount - 1) * spaceX;
            float spaceLength = (rowCount - 1) * spaceY;

            var spaceAdd = 1.5f;
            bool isWidthBigger = maxBounds.x > maxBounds.z;

            float width = (max3DBounds.x + spaceAdd) * columnCount + spaceWidth;
            float height = max3DBounds.z * rowCount + spaceLength;


            if (!isWidthBigger)
            {
                // In this branch maxBounds.z is at least maxBounds.x, so the ratio is at least 1,
                // and after the clamp the width shrinks by at most half.
                float desiredWidthRatio = maxBounds.z / maxBounds.x;
                desiredWidthRatio = Mathf.Clamp(desiredWidthRatio, 0, 2); //Constrained so that the value will not grow too big exceeding the canvas space

                width /= desiredWidthRatio;
                spaceAdd /= desiredWidthRatio;

                width += spaceAdd;
            }
            else
            {
                // Here maxBounds.x is greater than maxBounds.z, so the ratio is above 1, and the
                // height is divided by at most 2.
                float desiredHeightRatio = maxBounds.x / maxBounds.z;
                desiredHeightRatio = Mathf.Clamp(desiredHeightRatio, 0, 2); //Constrained so that the value will not grow too big exceeding the canvas space

                height /= desiredHeightRatio;
            }

            // spaceAdd, already divided in the narrow-width branch, is added once per column.
            height += (spaceAdd * columnCount);

            return new Vector3(width, max3DBounds.y, height);
        }

        /// <summary>
        /// Centres on the bounds and then moves toward -z by half of the label strip in world
        /// units, which is the strip's share of the canvas height times orthoSize. For example,
        /// 172.62 px on a 900 px canvas at size 6.25 gives about 1.2, so z moves by about 0.6.
        /// </summary>
        Vector3 GetCameraPosition(Bounds bound, float orthoSize = -1)
        {
            if (orthoSize <= 0)
                orthoSize = originalOrthographicSize;

            float canvasTextheight = previewCanvasAreaHeight + spacing;

            float screenAreaHeight = _previewStructure.isCapturePreviewMode ? AspectRatioHandler.height : AspectRatioHandler.modifiedHeight;
            float scaleFactor = screenAreaHeight / Screen.height;
            float labelCanvasHeight = canvasTextheight * scaleFactor;
            float unitFactor = labelCanvasHeight / previewCanvasHeight;

            unitFactor *= orthoSize;

            Vector3 cameraPos = bound.center;

            // In 2D view mode the camera height is fixed at 15; otherwise the height scales with
            // orthoSize.
            float yAxis = _previewStructure.isOn2DViewMode ? 15.0f : (orthoSize * AspectRatioHandler.orthoPespectiveRatio.y);
            cameraPos.y = yAxis;

            cameraPos.z -= unitFactor / 2;

            return cameraPos;
        }
        /// <summary>
        /// Applies the values immediately and records the size as the starting point for later
        /// animations.
        /// </summary>
        void SetCameraSizeAndPosition(float orthoSize, Vector3 pos)
        {
            originalOrthographicSize = orthoSize;
            _previewStructure.camera.orthographicSize = orthoSize;
            _previewStructure.camera.position = pos;
        }
        /// <summary>
        /// Without animation, cancels any running transition and applies the fit at once; with
        /// animation, sets targets that UpdateTransitions then advances.
        /// </summary>
        void SetCameraSizeAndPosition(Bounds bound, bool animate = false)
        {
            float orthoSize = GetCameraOrtograhicSize();
            Vector3 pos = GetCameraPosition(bound, orthoSize);

            if (!animate)
            {
                animCamPos.Cancel();
                animOrthoSize.Cancel();
                SetCameraSizeAndPosition(orthoSize, pos);
            }
            else
            {
                // Both animations start from the values currently applied, so a refit during a
                // transition continues from where the camera is.
                animOrthoSize.UpdateCurrentValue(originalOrthographicSize);
                animCamPos.UpdateCurrentVec(_previewStructure.camera.position);
                animOrthoSize.SetTarget(orthoSize, cameraTransitionTime);
                animCamPos.SetTarget(pos, cameraTransitionTime);
            }

            wantTransition = false;
            // The 3D preview size is stored on every fit, whether or not the fit animates.
            AspectRatioHandler.preview3DOrthographicSize = GetCameraOrtograhicSize(true);
        }

        /// <summary>
        /// Advances both animations once per call; when either one moves, applies the values and
        /// refreshes image references, stairs and 2D objects, label fonts and room labels.
        /// </summary>
        public static void UpdateTransitions()
        {
            if (self == null) return;

            bool changed = self.animCamPos.Update();
            // The order makes animOrthoSize.Update run even when the position changed; with the
            // operands swapped, the || would skip it.
            changed = self.animOrthoSize.Update() || changed;
            if (changed)
            {
                self.SetCameraSizeAndPosition(self.animOrthoSize.mCurrentValue, self.animCamPos.GetCurrentValue());
                CameraController.self.UpdateImageReferences();
                self.ObjectRefresh();
                self.SetFloorNameFontSize();
                self.UpdateRoomName();
            }
        }

        /// <summary>
        /// Refreshes the views of every stair and 2D object on every storey after the camera
        /// changes.
        /// </summary>
        void ObjectRefresh()
        {
            foreach (var stStruct in _previewStructure.storeyStructures)
            {
                foreach (var stair in stStruct.stairs)
                {
                    stair.view.refresher.Refresh();
                }
                foreach (var obj2D in stStruct.object2D)
                {
                    obj2D.view.refresher.Refresh();
                }
            }
        }



        /// <summary>
        /// For example, (2, 0, 5) becomes (2, 5, 0); the original y is discarded.
        /// </summary>
        Vector3 ConvertXZIntoXY(Vector3 vector)
        {
            vector.y = vector.z;
            vector.z = 0;
            return vector;
        }


    }
}
