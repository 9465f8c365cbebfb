/*
 * Selects a room's dimension line: Show highlights the owning room and sets the dimension's retain
 * flag, and Hide clears that flag and the selected state but leaves the room highlight alone.
 */
using UnityEngine;

namespace Walkthrough2D.Sketch
{
	public class SelectLineWidget : ISelect
	{
		bool _isSelected;
		public bool isSelected => _isSelected;
		
		Selectable _selected;
		RoomDimensions _roomDimension;
		LineWidget _widget;
		
		public SelectLineWidget(RoomDimensions roomDimension, Widget widget)
		{
			_roomDimension = roomDimension;
			_widget = widget as LineWidget;
		}

		public void Hide()
		{
			_roomDimension.retain = false;
			_isSelected = false;
		}

		public void Show()
		{
			var roomSelectable = _roomDimension.roomReference.GetSelectable();
			roomSelectable.highlight.Show();
			_roomDimension.retain = true;
			_isSelected = true;
		}
	}
}
