/*
 * Selecting stairs creates a 2D rotation handle for the staircase, and deselecting destroys it.
 * Each Show builds a new widget, attached to the object two levels above the stairs' 3D model, and
 * points the camera controller's selected object at that model's main object.
 */
using UnityEngine;

namespace Walkthrough2D.Sketch
{
	public class SelectStairs : ISelect
	{
		SketchStructure _sketcher;
		Stairs2D _stairs;
		
		Rotation2DWidget _rotation2DWidget;
        
		bool _isSelected;
		public bool isSelected => _isSelected;

		/// <summary>
		/// Reads the current handle, so it only has a value after Show.
		/// </summary>
		public Selectable selectable=> _rotation2DWidget.GetSelectable();

		public SelectStairs(SketchStructure sketcher, Stairs2D stairs)
		{
			_sketcher = sketcher;
			_stairs = stairs;
		}

		public void Hide()
		{
			_isSelected = false;
			_rotation2DWidget.Destroy();
		}

		public void Show()
		{
			_isSelected = true;
			ShowRotationWidget();
		}

		public void ShowRotationWidget()
		{
			GameObject staircaseObj = _stairs.stairs3D.gameObject.transform.parent.parent.gameObject;
			_rotation2DWidget = Rotation2DWidget.Create(_sketcher, CameraController.self.rotationWidget, staircaseObj, _stairs.GetSelectable());
			CameraController.self.selected2DObj = CameraController.GetMainObject(_stairs.stairs3D.gameObject);
			_rotation2DWidget.Show();
		}

		public void DestroyRotationWidget()
		{
			Hide();
		}
	}
}
