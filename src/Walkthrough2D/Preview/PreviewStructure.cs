/*
 * Holds the state of the preview view: transition and capture flags, the per-storey structures
 * with a map from each Storey to its structure, image references, the area table and highlight
 * data, and the selected area layer. CapturePreviewMode turns a capture request either into a
 * callback for the 3D view or into a JPG screenshot from the preview camera. SetPreviewToggle sets
 * which room name and measurement labels are visible when switching between 2D and 3D.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Xml.Serialization;
using Walkthrough2D.AreaModule;

//This class contains data required to render a preview view.
namespace Walkthrough2D.Preview {
    public class PreviewStructure: W2DStructure
    {
        /// <summary>
        /// The collections are created up front, so the storey and image lookups are never null
        /// after construction.
        /// </summary>
        public PreviewStructure() {
            storeyStructures = new List<W2DStructure>();
            storeyStructureMap = new Dictionary<Storey, W2DStructure>();
            imgReference = new Dictionary<string, ImageReference>();
        }

        public bool isTransitionAnimated = false;
        public bool isTransitioningWhileActive = false;
        public bool isTransitioning = false;

        internal Vector3 aerialViewPos;
        internal Vector3 cameraOffset;

        internal int storeyCount;
        internal List<W2DStructure> storeyStructures;
        internal Dictionary<string, ImageReference> imgReference;

        internal bool isCapturePreviewMode = false;

        internal bool isOn2DViewMode = false;
        internal bool startModeSwitch = false;
        internal bool isOnPreviewMode = false;
        internal bool isExporPreview = false;

        internal Vector3 startAngle;

        internal Action OnCapturePreviewMode;

        internal RectTransform uiContainer;

        internal PreviewAreaTable areaTable;

        internal AreasInStoreys areasInStoreys;
        internal Dictionary<Storey, W2DStructure> storeyStructureMap;
        internal string selectedLayer;
        internal AreaModule.HighlightedAreas highlighter;

        internal RoomLabelSetting roomlabelSetting;

        internal void CapturePreviewMode()
        {
            // Screenshots go into the scenes folder, with the current scene name as the file name.
            string screenshotPath = string.Format(CameraController.GetScenesFolder()+ "/");
            string fileName = CameraController.self.sceneName;

            Camera screenshotCamera = this.camera.unityCamera;
            
            // In the 3D view the capture is handed to OnCapturePreviewMode, and nothing happens if
            // no handler is set; only the 2D view takes the screenshot here.
            if (!isOn2DViewMode) {
                if (OnCapturePreviewMode != null) {
                    OnCapturePreviewMode();
                }
            } else {
                // isExporPreview chooses between Export and Capture on the screenshot handler,
                // both in JPG format.
                if (this.isExporPreview) {
                    ScreenshotHandler.Export(screenshotCamera, screenshotPath, fileName, ScreenshotHandler.ImageFormat.JPG);
                } else {
                    ScreenshotHandler.Capture(screenshotCamera, screenshotPath, fileName, ScreenshotHandler.ImageFormat.JPG);
                }
            }
        }

        internal void SetPreviewToggle(bool is2D)
        {
            foreach (W2DStructure storeyStructure in storeyStructures)
            {
                // Each storey keeps separate 2D and 3D label lists, and only the list for the
                // requested view is updated.
                foreach (RoomLabel roomLabel in (is2D? storeyStructure.roomLabels : storeyStructure.roomLabels3D))
                {
                    var gameObject = W2DUtils.GetGameObject(roomLabel);
                    var roomNameVerticalLayout = gameObject.GetComponent<UnityEngine.UI.VerticalLayoutGroup>();
                    if (roomNameVerticalLayout != null) {
                        // The vertical layout follows the room name toggle, and its children are
                        // not stretched in height.
                        roomNameVerticalLayout.enabled = roomLabel.room.isToggleRoomName;
                        roomNameVerticalLayout.childForceExpandHeight = false;
                    }

                    bool showMetric = CameraController.self.showMetricMeasurement;
                    bool showImperial = CameraController.self.showImperialMeasurement;
                    var vertices = roomLabel.room.floorObj.GetComponent<MeshFilter>().mesh.vertices;
                    roomLabel.labelGO.SetActive(roomLabel.room.isToggleRoomName);
                    // A floor mesh with no vertices hides both measurement labels, whatever the
                    // toggles say.
                    if (vertices.Length == 0)
                    {
                        roomLabel.metricLabel.labelGO.SetActive(false);
                        roomLabel.imperialLabel.labelGO.SetActive(false);
                    }
                    else
                    {
                        // Otherwise each unit label shows only when the room's dimension toggle is
                        // on, that unit system is enabled on the camera controller, and the floor
                        // is not hidden.
                        roomLabel.metricLabel.labelGO.SetActive(roomLabel.room.isToggleDimension && showMetric &&
                                                                !roomLabel.room.IsFloorHidden());
                        roomLabel.imperialLabel.labelGO.SetActive(roomLabel.room.isToggleDimension && showImperial &&
                                                                  !roomLabel.room.IsFloorHidden());
                    }
                }
            }
        }
    }
}
