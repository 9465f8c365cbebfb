/*
 * Selecting a wall shows a draggable handle at each of its joints, and deselecting removes them.
 * Each handle gets a selection entry and a joint-moving behaviour. While a joint is being dragged,
 * Show and Hide only change the selected flag and leave existing handles in place, so the dragged
 * handle is not destroyed under the pointer.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Walkthrough2D.Sketch
{
	public class SelectWall : ISelect
	{
		SketchStructure _sketcher;
		WallReference _wallRef;
		List<HandleWidget> _widgets;
		
		bool _isSelected;
		public bool isSelected => _isSelected;

		public SelectWall(SketchStructure sketcher, WallReference wallRef)
		{
			_sketcher = sketcher;
			_wallRef = wallRef;
			_isSelected = false;
		}
        
		public void Hide()
		{
			if (!WallJoint.isMoving)
			{
				DestroyCornerJoints();
			}
			_isSelected = false;
		}

		public void Show()
		{
			if (!WallJoint.isMoving)
			{
				ShowCornerJoints();
			}
			_isSelected = true;
		}

		public void DestroyCornerJoints()
		{
			if (_widgets != null)
			{
				foreach (var widget in _widgets)
				{
					Object.Destroy(widget.GetGameObject());
				}
				// Setting the list to null makes a second call do nothing.
				_widgets = null;
			}
		}

		public void ShowCornerJoints()
		{
			// Handles kept from a Hide during a joint drag, or from an earlier Show, go first.
			DestroyCornerJoints();
			_widgets = new List<HandleWidget>();
			foreach(var joint in _wallRef.wall.GetJoints())
			{
				// Null joints are skipped, so a wall gets one handle per existing joint.
				if (joint != null)
				{
					var widget = HandleWidget.Create(WidgetType.JointHandle);
					widget.GetTransform().SetParent(_sketcher.widgetHolder.transform);
					widget.SetWidgetColor(UITheme.Colors.scene_widgets.color);
					widget.AddWidgetOnStructure(_sketcher);
					widget.AddSelectableOnMovementWidgetOnStructure(_sketcher);
					widget.SetPos(joint.pt);
					var widgetEntity = widget.entity;
					widgetEntity.AddSelectable(new SelectWidget(_sketcher, widget.GetSelectable()));
					
					widgetEntity.AddSelectable(new MoveWallJointWidget(joint, widget));
					widget.Show(true);
					_widgets.Add(widget);
				}
			}
		}
	}
}
