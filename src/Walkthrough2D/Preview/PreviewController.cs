/*
 * Drives the preview view, which shows the building in 2D or 3D and can capture or export images
 * of it. The generator list builds the preview scene, and the runner list handles input and view
 * changes. Show switches the preview on or off and, once the transition finishes, shows or hides
 * the room label settings. Capture and Export share one coroutine: it opens the preview if it is
 * not already active, fires OnCapturePreview once or once per area layer, and then returns the
 * camera controller to the mode it was in before.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Walkthrough2D.Sketch;

namespace Walkthrough2D.Preview
{
    public class PreviewController : W2DController<PreviewStructure>
    {
        public bool isTransitioning { get { return structure.isTransitioning; } }
        public bool isCapturePreview { get { return structure.isCapturePreviewMode; } }
        public bool isOnPreviewMode { get { return structure.isOnPreviewMode; } }
        public bool isOn2DViewMode { get { return structure.isOn2DViewMode; } }
        
        private bool isExporting = false;
        public bool IsExporting { get { return isExporting; } }

        protected override IGenerateWalkthrough2D[] OnAdditionalGenerators()
        {
            return new IGenerateWalkthrough2D[]{
                new InitialPreviewSetup(),
                new PreviewCleaner(),
                new CleanStructure(),
                new CreateHolders("Preview-Holder"),
                new CreateCamera("Preview-Camera", new string[]{"Preview"}),
                new SetupGlobalHolderChildren(),
                new GenerateReference(),
                new SetupPreviewCamera(),
                new SetScaleFactor(),
                new GenerateMultipleStoreys(),
                new SetupPropertyAreaValues(),
                new SetupPreviewLayout(),
                new CreateLogosAndWatermark(),
                new SetAllLayers("Preview"),
                new ChangeViewMode(),
                new AnimationTransitionPreview(),
            };
        }

        protected override IUpdateWalkthrough2D[] OnAdditionalRunners()
        {
            return new IUpdateWalkthrough2D[]{
                new SetInputState(),
                new GetInputSelectableReferences(),
                new GetSelectedObjects(),
                new RemoveSelectionOnUIClicks(),
                new CloseOpenedToolbarMenu(),
                new SelectAndDeselectObjects(),
                new UpdatePreviewUI(),
                new MoveSelectedObjects(),
                new ChangeViewMode(),
                new UpdateSelectedRoomLabelEditInputField(),
                new UpdateFromLayerSelect(structure)
            };
        }

        /// <summary>
        /// rlSetting is created lazily by ShowRoomLabelButton and then reused; delayShowRoutine
        /// holds the pending DelayShow started by Show so that a later call can cancel it.
        /// </summary>
        RoomLabelSetting rlSetting;
        Coroutine delayShowRoutine;
        protected override void InitializeStructure() {
            base.InitializeStructure();
        }

        public void Show(Transform target, bool flag, bool animated, bool capture=false)
        {
            // The transition counts as happening while active only when turning the preview on
            // while it was already active; turning it off always clears this flag.
            structure.isTransitioningWhileActive = flag? structure.isActive : false;
            structure.isTransitionAnimated = animated;
            structure.isCapturePreviewMode = capture;
            structure.uiContainer = MainSystem.shared.aspectRationHandler.aspectRationRect;
            Show(target, flag);
            CameraController.self.Apply2DAA(flag);

            //Display our toggle room label
            //We are forcing a deferred call because just isTransitioning
            //is not enough. 
            //Currently PreviewController has only one Update call.
            //Until we are sure that we don't have anymore transitions, we will keep the deferred
            //call active.
            if (delayShowRoutine != null)
                StopCoroutine(delayShowRoutine);
            delayShowRoutine = StartCoroutine(DelayShow(flag));
        }

        /// <summary>
        /// Polls once per frame until the structure reports no transition, so the room label button
        /// appears or hides only after the view has settled.
        /// </summary>
        System.Collections.IEnumerator DelayShow(bool flag)
        {
            while (isTransitioning)
            {
                yield return null;
            }

            ShowRoomLabelButton(flag);
        }

        public System.Action OnCapturePreview;
        public System.Action OnCapture3DPreview;
        public System.Action OnExportPreviewFinished;
        
        public void Capture(Transform target, bool flag, bool animated)
        {
            CapturePreview(target, flag, animated);
        }

        /// <summary>
        /// The export path clears previously stored layer paths from the screenshot handler and
        /// raises both export flags before starting the shared coroutine.
        /// </summary>
        public void Export(Transform target, bool flag, bool animated)
        {
            ScreenshotHandler.instance.ClearMulitpleLayerPath();
            structure.isExporPreview = true;
            isExporting = true;
            ExportPreview(target, flag, animated);
        }

        /// <summary>
        /// Records the current camera mode first so it can be restored at the end, and blocks popup
        /// clicks behind a loader until the run finishes. When ispreview is false, the preview is
        /// opened here and closed again later; when it is true, the preview is left as it is.
        /// </summary>
        IEnumerator CaptureCouroutine(Transform target, bool flag, bool animated, bool ispreview = false, bool export = false) {
            CameraController cc = CameraController.self;
            int modeStatus = cc.modeStatus;
            QueuedPopupViews.ForceEnableClick(false);
            PopupUtility.Show(
                PopupUtility.CreateParameters(),
                true
            );
            PopupUtility.ShowLoader();
            if (!ispreview) {
                structure.isTransitioningWhileActive = flag? structure.isActive : false;
                structure.isTransitionAnimated = animated;
                structure.uiContainer = MainSystem.shared.aspectRationHandler.aspectRationRect;
                Show(target, flag);
                // Waits a frame after Show so the preview has been set up before the room label
                // routine and the capture start.
                yield return new WaitForEndOfFrame();
                //Display our toggle room label
                //We are forcing a deferred call because just isTransitioning
                //is not enough. 
                //Currently PreviewController has only one Update call.
                //Until we are sure that we don't have anymore transitions, we will keep the deferred
                //call active.
                //Hide will also hide the toggle room name so do it before
                StartCoroutine(DelayShow(flag));
                yield return new WaitForEndOfFrame();
            }
            if (export) {
                // Exports one image per showable area layer. showableAreas is read with the same
                // index as showableLayers, so it needs at least as many entries.
                Walkthrough2D.AreaModule.AreasInStoreys shownAreas = Walkthrough2D.AreaModule.AreasInStoreys.FindFrom(structure.storeyStructures);
                int layers = shownAreas.showableLayers.Length;
                for(int i=0;i<layers;i++)
                {
                    // Layers with zero total area wait one frame before capture instead of 0.2
                    // seconds.
                    bool show = shownAreas.showableAreas[i].totalArea > 0;

                    structure.isExporPreview = true;
                    structure.isCapturePreviewMode =true;

                    // The layer is selected before the wait, so the wait falls between switching
                    // layers and firing OnCapturePreview.
                    structure.selectedLayer = shownAreas.showableLayers[i].shownName;
                    
                    if(!show) {
                        yield return null;
                    }
                    else {
                        yield return new WaitForSeconds(0.2f);
                    }
                        
                    if(OnCapturePreview != null) {
                        OnCapturePreview();
                    }
                    yield return new WaitForSeconds(0.2f);
                }
                yield return new WaitForEndOfFrame();
                // Restores the default preview layer after the per-layer loop, then writes the
                // JSON export.
                structure.selectedLayer = MainSystem.areaGroups.previewLayerName;
                ExportJSON();
            } else {
                structure.isCapturePreviewMode = true;
                // When the preview was already open, the 0.2-second wait comes between setting
                // capture mode and firing OnCapturePreview.
                if (ispreview)
                    yield return new WaitForSeconds(0.2f);
                if(OnCapturePreview != null) {
                        OnCapturePreview();
                }
            }

            // Only a preview opened by this coroutine is closed and the previous mode restored;
            // modes other than sketch, area, aerial and walkthrough are not restored here.
            if (!ispreview) {
                yield return new WaitForEndOfFrame();
                cc.SetPreviewActive(false, false, false);

                yield return new WaitForEndOfFrame();

                if (modeStatus == (int)CModes.twodeeit) {
                    cc.SetSketchActive(true, true, false);
                } else if (modeStatus == (int)CModes.area) {
                    cc.SetAreaActive(true, true, false);
                } else if (modeStatus == (int)CModes.aerial) {
                    cc.AerialMode();
                } else if (modeStatus == (int)CModes.walkthrough) {
                    cc.OnWalkthroughMode();
                }

                yield return new WaitForEndOfFrame();
            }

            // The export-finished callback fires only once: it is cleared after firing, so
            // listeners must subscribe again for each export.
            if (export && OnExportPreviewFinished != null) {
                OnExportPreviewFinished();
                OnExportPreviewFinished = null;
            }

            PopupUtility.HideLoader();
            QueuedPopupViews.CloseCurrent();
            QueuedPopupViews.ForceEnableClick(true);

            // isExporting is cleared at the very end, so IsExporting stays true for the whole
            // export, including the mode restore.
            if (isExporting) {
                isExporting = false;
            }
        }

        void CapturePreview(Transform target, bool flag, bool animated)
        {

            bool ispreview = CameraController.self.modeStatus == (int)CModes.preview;

            StartCoroutine(CaptureCouroutine(target, flag, animated, ispreview));
        }

        void ExportPreview (Transform target, bool flag, bool animated)
        {
            bool ispreview = CameraController.self.modeStatus == (int)CModes.preview;

            StartCoroutine(CaptureCouroutine(target, flag, animated, ispreview, true));
        }

        void ExportJSON() {
            JSONExporter.ExportJSON();
        }

        /// <summary>
        /// Creates the RoomLabelSetting on the first show and reuses it afterward; hiding before it
        /// exists does nothing.
        /// </summary>
        void ShowRoomLabelButton(bool show)
        {
            if (show) {
                if (this.rlSetting == null) {
                    this.rlSetting = RoomLabelSetting.Create();
                    this.rlSetting.Init(structure);
                } else {
                    rlSetting.Show(structure);
                }
                structure.roomlabelSetting = this.rlSetting;
            } else {
                if (this.rlSetting != null)
                    rlSetting.Hide();
            }
        }
    } 
}
