/*
 * Attaches the opening being created to the wall nearest the world point under the click start,
 * links them both ways, then builds the opening's creation data object.
 */
using UnityEngine;

namespace Walkthrough2D.Sketch
{
	public class SetCreatedOpeningWall : IGenerateWalkthrough2D
	{
		public void Generate(W2DStructure structure)
		{
			SketchStructure sketcher = structure as SketchStructure;
			OpeningHandler openingHandler = CameraController.self.openingHandler;
			Vector3 pos = sketcher.controller.GetWorldPositionFromScreenPosition(sketcher.input.clickStartScreenPosition);
			Wall wall = sketcher.controller.GetNearestWallFromWallReferenceList(pos);
            
			openingHandler.createdOpening.wall = wall;
			wall.AddOpening(openingHandler.createdOpening);
			openingHandler.GenerateCreateDataObject();
		}
	}
}
