/*
 * Fits the sketch camera to the storey: bounds are computed from the walls, then their min and max
 * are overwritten with the storey's 3D bounds. The camera is sized, positioned and given its
 * render settings from those bounds before pinch zoom is initialised from it.
 */
using UnityEngine;

namespace Walkthrough2D.Sketch
{
	public class SetupSketchCamera : IGenerateWalkthrough2D
	{
		public void Generate(W2DStructure structure)
		{
			SketchStructure sketcher = structure as SketchStructure;
			Transform parent = structure.wallHolder.transform;
			
			Bounds bounds = MmCamera.GetStructureBounds(parent);
			bounds.SetMinMax(structure.storey3DBounds.min, structure.storey3DBounds.max);
			
			SetupCamera.SetOrthographicSizeAndOrientation(sketcher, bounds);
			SetupCamera.SetAerialViewPos(sketcher, bounds, ref sketcher.aerialViewPos);
			SetupCamera.SetAerialViewPosOffsetZ(sketcher.camera, ref sketcher.aerialViewPos);
			SetupCamera.SetRenderProperty(sketcher.camera.unityCamera, 10f);
			SetupCamera.SetInitialViewCamera(sketcher.initialCam, sketcher.camera, parent);

			structure.zoomPanState.InitializePinch(structure.camera);
		}
	}
}
