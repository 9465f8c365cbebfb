/*
 * Handles selection of an image in the preview: selecting it spawns rotate, move and resize
 * handles around its renderer, and deselecting destroys them. Show builds a fresh handle list, and
 * Hide destroys every handle in it and empties it. When a handle drag stops, SaveTransformMeta
 * copies the image's position ratio, angle and scale into the shared image table.
 */
using System.Collections.Generic;
using UnityEngine;
using Walkthrough2D.Preview;

namespace Walkthrough2D.Sketch
{
	public class SelectImage : ISelect
	{
		PreviewStructure _previewStructure;
		Renderer _renderer;
		ImageReference _imgReference;
		List<HandleWidget> _widgets;
		
		bool _isSelected;
		public bool isSelected => _isSelected;
		
		public SelectImage(PreviewStructure structure, ImageReference imgReference)
		{
			_previewStructure = structure;
			_imgReference = imgReference;
			// The first Renderer found on the image or its children is what the handles' label
			// updaters place themselves against.
			_renderer = _imgReference.gameObject.GetComponentInChildren<Renderer>();
			_isSelected = false;
		}

		void ShowWidgets(bool show)
		{
			// For images without handles, hiding only clears the selected flag.
			if (!_imgReference.isWidgetsShown)
			{
				return;
			}
			if (_widgets != null)
			{
				foreach (var item in _widgets)
				{
					item.Show(show);
				}
			}
		}
		
		public void Hide()
		{
			_isSelected = false;
			ShowWidgets(false);
			
			if (_widgets != null)
			{
				foreach (var widget in _widgets)
				{
					Object.Destroy(widget.GetGameObject());
				
				}
			}
			_widgets?.Clear();
		}

		public void Show()
		{
			_isSelected = true;
			// The selected flag is set even when the image shows no handles; then no handles are
			// built.
			if (!_imgReference.isWidgetsShown)
			{
				return;
			}

			_widgets = new List<HandleWidget>();
			for (var i = 0; i < 3; i++)
			{
				WidgetType type;
				Vector2 placementRatio;
				
				var color = UITheme.Colors.scene_widgets.color;
				// Handle i picks its type and spot along the renderer: 0 is rotate at ratio (0,0),
				// 1 is move at (0.5,0), 2 is resize at (1,0).
				if (i == 0)
				{
					type = WidgetType.Rotate;
					placementRatio = new Vector2(0, 0);
				}
				else if (i == 1)
				{
					type = WidgetType.Move;
					placementRatio = new Vector2(0.5f, 0);
				}
				else
				{
					type = WidgetType.Resize;
					placementRatio = new Vector2(1, 0);
				}

				// The move handle (i == 1) is skipped for an immovable image, which then gets two
				// handles.
				if (_imgReference.isMovable || i != 1)
				{
					var widget = HandleWidget.Create(type);
					widget.GetTransform().SetParent(_previewStructure.widgetHolder.transform);
					widget.SetWidgetColor(color);
					widget.AddWidgetOnStructure(_previewStructure);
					widget.AddSelectableOnMovementWidgetOnStructure(_previewStructure);

					var labelUpdater = widget.go.GetComponent<LabelWidgetUpdater>();
					labelUpdater.handle = widget;
					labelUpdater.renderer = _renderer;
					labelUpdater.placementRatio = placementRatio;
					labelUpdater.rotateWithLabel = type == WidgetType.Rotate || type == WidgetType.Resize;


					// In preview mode the handle's selection is recorded on the main structure,
					// otherwise on the preview structure.
					var sel = new SelectWidget((MainSystem.shared.preview.isOnPreviewMode) ? MainSystem.shared.w2dStructure : _previewStructure, widget.GetSelectable());
					var entity = widget.entity;
					entity.AddSelectable(sel);
                        
					IMovable move = null;
					if (type == WidgetType.Move)
					{
						move = new MoveWidget(_imgReference, widget);
						(move as MoveWidget).onStopAction += SaveTransformMeta;
					}
					else if (type == WidgetType.Rotate)
					{
						move = new RotateWidget(_imgReference, widget);
						(move as RotateWidget).onStopAction += SaveTransformMeta;
					}
					else if (type == WidgetType.Resize)
					{
						move = new ResizeWidget(_imgReference, widget);
						(move as ResizeWidget).onStopAction += SaveTransformMeta;
					}
					if (move != null)
					{
						entity.AddSelectable(move);
					}

					widget.Show(true);
					_widgets.Add(widget);
					_previewStructure.widgets.Add(widget);
				}
			}
		}

        public void SaveTransformMeta()
        {
	        // The entry is looked up by the image GameObject's name, so that name must be a key in
	        // the table.
	        MainSystem.shared.imageReference[_imgReference.gameObject.name].ratioPosition = _imgReference.ratioPos;
	        MainSystem.shared.imageReference[_imgReference.gameObject.name].angle = _imgReference.angle;
	        MainSystem.shared.imageReference[_imgReference.gameObject.name].scale = _imgReference.scale;
        }
	}
}
