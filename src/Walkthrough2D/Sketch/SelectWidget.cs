/*
 * Makes a widget the active selection while keeping any room labels selected; Hide clears the
 * whole list, labels included.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Walkthrough2D.Sketch
{
	public class SelectWidget : ISelect
	{
		bool _isSelected;
		public bool isSelected => _isSelected;

		W2DStructure _sketcher;
		Selectable _widgetSelectable;
		public Selectable widgetSelectable => _widgetSelectable;
		
		public SelectWidget(W2DStructure sketcher, Selectable widgetSelectable)
		{
			_sketcher = sketcher;
			_widgetSelectable = widgetSelectable;
		}

		public void Hide()
		{
			_isSelected = false;
			_sketcher.selectedObjects.Clear();
		}

		public void Show()
		{
			if (_sketcher.selectedObjects.Contains(_widgetSelectable))
			{
				return;
			}
			_isSelected = true;
			for (var i = 0; i < _sketcher.selectedObjects.Count; i++)
			{
				var item = _sketcher.selectedObjects[i];
				if(item!=null)
					if (!(item.select is SelectRoomLabel))
					{
						_sketcher.selectedObjects.Remove(item);
						// Stepping back re-reads the slot the removal shifted into; for example,
						// [A, label, B] ends as [label] before the widget is added.
						i--;
					}
				
			}
			_sketcher.selectedObjects.Add(_widgetSelectable);
		}
	}
}
