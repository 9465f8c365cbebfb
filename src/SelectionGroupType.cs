/// <summary>
/// Lists kinds of selectable items and their sketch variants; values follow declaration order, so
/// reordering changes them.
/// </summary>
public enum SelectionGroupType {
	PLACEOBJECT,
	WALL,
	CEILING,
	FLOOR,
	DOOR,
	WINDOW,
	KITCHENBENCH,
	NONE,
	SKETCHOBJECT,
	SKETCHDOOR,
	SKETCHWALL,
	SKETCHWINDOW,
	EMPTY_OPENING,
	SKETCH_EMPTY_OPENING,
	SKETCH_STAIRS,
	STAIRS,
	COLUMN,
	BEAM,
	SKETCHFLOOR
};
