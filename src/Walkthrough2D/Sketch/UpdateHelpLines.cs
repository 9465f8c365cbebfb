/*
 * Generate creates the help-line pool for the sketch camera; each Update then redraws it and
 * clears the dirty flag, so Generate must run first.
 */
using UnityEngine;

namespace Walkthrough2D.Sketch
{
	public class UpdateHelpLines : IUpdateWalkthrough2D, IGenerateWalkthrough2D
	{
		SketchStructure _sketcher;

		public void Generate(W2DStructure structure)
		{
			_sketcher = structure as SketchStructure;
			_sketcher.helpLinesPool = new HelpLinesPool( _sketcher.camera.unityCamera );
		}

		public void Update(W2DStructure structure)
		{
			_sketcher = structure as SketchStructure;
			_sketcher.helpLinesPool.Redraw();
			_sketcher.isHelpLinesDirty = false;
			_sketcher = null;
		}
	}
}
