/*
 * Switches selection between a rotatable object and its 2D rotation handle, in either a sketch or
 * a preview structure, depending on which type the constructor's argument is. Show grabs the
 * linked 3D rotation widget and makes the handle the sole selection; Hide releases it and hands
 * sole selection back to the rotated object.
 */
using UnityEngine;
using Walkthrough2D.Preview;

namespace Walkthrough2D.Sketch
{
	public class SelectRotationWidget : ISelect
	{
		bool _isSelected;
		public bool isSelected => _isSelected;

		SketchStructure _sketcher;
		PreviewStructure _preview;
		
		Rotation2DWidget _rotation2DWidget;
		Selectable _rotatedObjectSelectable;
		public SelectRotationWidget(W2DStructure structure, Rotation2DWidget rotation2DWidget, Selectable rotatedObjectSelectable)
		{
			_isSelected = false;
			// At most one of these casts succeeds; if neither does, Show and Hide only grab and
			// release the 3D widget.
			_sketcher = structure as SketchStructure;
			_preview = structure as PreviewStructure;
			_rotation2DWidget = rotation2DWidget;
			_rotatedObjectSelectable = rotatedObjectSelectable;
		}

		public void Hide()
		{
			_isSelected = false;
			_rotation2DWidget.rotation3DWidget.Release();
			if (_sketcher != null)
			{
				_sketcher.selectedObjects.Clear();
				_sketcher.selectedObjects.Add(_rotatedObjectSelectable);
			}
			else if (_preview != null)
			{
				_preview.selectedObjects.Clear();
				_preview.selectedObjects.Add(_rotatedObjectSelectable);
			}
		}

		public void Show()
		{
			if (_isSelected)
			{
				return;
			}
			_isSelected = true;
			_rotation2DWidget.rotation3DWidget.Grab();
			
			if (_sketcher != null)
			{
				_sketcher.selectedObjects.Clear();
				_sketcher.selectedObjects.Add(_rotation2DWidget.GetSelectable());
			}
			else if (_preview != null)
			{
				_preview.selectedObjects.Clear();
				_preview.selectedObjects.Add(_rotation2DWidget.GetSelectable());
			}
		}
	}
}
