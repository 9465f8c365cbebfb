using UnityEngine;
using Walkthrough2D.Sketch;

namespace Walkthrough2D.AreaModule
{
    /// <summary>
    /// Frames the area mode's camera on the storey, as the sketch's is.
    /// </summary>
    public class SetupAreaCamera : IGenerateWalkthrough2D
    {
        public void Generate(W2DStructure structure)
        {
            Vector3 aerialViewPos = Vector3.zero;
            SetupCamera.SetOrthographicSizeAndOrientation(structure, structure.storey3DBounds);
            SetupCamera.SetAerialViewPos(structure, structure.storey3DBounds, ref aerialViewPos);
            SetupCamera.SetAerialViewPosOffsetZ(structure.camera, ref aerialViewPos);
            SetupCamera.SetInitialViewCamera(structure.initialCam, structure.camera, structure.wallHolder.transform);
            structure.zoomPanState.InitializePinch(structure.camera);
        }
    }
}
