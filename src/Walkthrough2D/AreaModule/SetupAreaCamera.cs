using UnityEngine;
using Walkthrough2D.Sketch;

namespace Walkthrough2D.AreaModule
{
    /// <summary>
    /// Frames the area mode's camera on the storey, as the sketch's is, beside the group list at
    /// the canvas's left edge: as the preview fits its plans to the canvas less its panel, the
    /// storey is fitted with the list's share of the canvas's width added to its west.
    /// </summary>
    public class SetupAreaCamera : IGenerateWalkthrough2D
    {
        public void Generate(W2DStructure structure)
        {
            Vector3 aerialViewPos = Vector3.zero;
            float listWidth = ((RectTransform)Resources.Load<GameObject>(AreaSideBar.LAYOUT).transform).rect.width;
            float listShare = listWidth / ((RectTransform)CameraController.self.newCanvas.transform).rect.width;
            Bounds bounds = structure.storey3DBounds;
            bounds.Encapsulate(bounds.min - new Vector3(bounds.size.x * listShare / (1f - listShare), 0f, 0f));
            SetupCamera.SetOrthographicSizeAndOrientation(structure, bounds);
            SetupCamera.SetAerialViewPos(structure, bounds, ref aerialViewPos);
            SetupCamera.SetAerialViewPosOffsetZ(structure.camera, ref aerialViewPos);
            SetupCamera.SetInitialViewCamera(structure.initialCam, structure.camera, structure.wallHolder.transform);
            structure.zoomPanState.InitializePinch(structure.camera);
        }
    }
}
