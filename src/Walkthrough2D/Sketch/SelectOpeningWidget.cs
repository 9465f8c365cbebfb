/*
 * Moves selection between an opening and its handle: Show makes the handle's selectable the only
 * selected object and ignores repeat calls while selected, and Hide gives sole selection back to
 * the opening's target selectable. The measure view is held for callers that read it.
 */
using UnityEngine;

namespace Walkthrough2D.Sketch
{
	public class SelectOpeningWidget : ISelect
	{
		bool _isSelected;
		public bool isSelected => _isSelected;

		SketchStructure _sketcher;
		Selectable _targetSelectable;
		public Selectable targetSelectable => _targetSelectable;
		
		Selectable _widgetSelectable;
		public Selectable widgetSelectable => _widgetSelectable;

		public MeasureView viewMeasurable { get; private set; }
		public SelectOpeningWidget(SketchStructure sketcher, Selectable targetSelectable, Selectable widgetSelectable, MeasureView view)
		{
			_sketcher = sketcher;
			_targetSelectable = targetSelectable;
			_widgetSelectable = widgetSelectable;
			viewMeasurable = view;
		}

		public void Hide()
		{
			_isSelected = false;
			_sketcher.selectedObjects.Clear();
			_sketcher.selectedObjects.Add(_targetSelectable);
		}

		public void Show()
		{
			if (_isSelected)
			{
				return;
			}
			_isSelected = true;
			_sketcher.selectedObjects.Clear();
			_sketcher.selectedObjects.Add(_widgetSelectable);
		}
	}
}
