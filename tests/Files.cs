/// <summary>
/// Project files for the tests.
/// </summary>
public static class Files
{
	public const string House = @"version 27
storey 2048 1 Ground floor
elevation 0
group CurrentStorey
wall 2048 2 South
startHeight 2.4
endHeight 2.4
thickness 0.1
isThicknessLocked False
isHeightLocked True
autoReachCeiling False
reachesCeiling True
arcHeight 0
refs Plaster
startPt 0 0 0
endPt 4 0 0
group Openings
door 2048 3 Front door
startDist 0.2
endDist 1.1
bottom 0
top 2.1
doorType Single
swingLeft False
window 2048 4 Kitchen window
startDist 2.5
endDist 3.5
bottom 0.9
top 2.1
end
wall 2048 5 Corridor
startHeight 2.7
endHeight 2.7
thickness 0.1
isThicknessLocked False
isHeightLocked False
autoReachCeiling False
reachesCeiling True
arcHeight 0
refs Plaster
startPt 0 0 0.5
endPt 4 0 0.5
room 2048 6 Kitchen
outline 0 0 0 4 0 0 4 0 3 0 0 3
end
storey 2048 7 First floor
elevation 2.7
group CurrentStorey
wall 2048 8 Bay
startHeight 2.4
endHeight 2.4
thickness 0.2
isThicknessLocked False
isHeightLocked False
autoReachCeiling True
reachesCeiling True
arcHeight 1
refs Brick
startPt 0 0 0
endPt 4 0 0
end
";

	/// <summary>
	/// A file of version 11: the curve is given by its centre, there is no isHeightLocked, and
	/// the wall's flags skip the group of its openings.
	/// </summary>
	public const string Old = @"version 11
storey 2048 1 Old
elevation 0
group CurrentStorey
wall 3072 2 Round
startHeight 2.4
endHeight 2.4
thickness 0.2
isThicknessLocked False
autoReachCeiling False
reachesCeiling True
arcCentre 2 0 -1.5
refs Brick
startPt 0 0 0
endPt 4 0 0
group Openings
window 2048 3 Skipped
startDist 1
endDist 2
bottom 1
top 2
end
end
";

	/// <summary>
	/// One wall with one door of the given type, nothing else near it.
	/// </summary>
	public static string Hall(string doorType, bool swingLeft)
	{
		return @"version 27
storey 2048 1 Hall
elevation 0
group CurrentStorey
wall 2048 2 South
startHeight 2.4
endHeight 2.4
thickness 0.1
isThicknessLocked False
isHeightLocked False
autoReachCeiling False
reachesCeiling True
arcHeight 0
refs Plaster
startPt 0 0 0
endPt 4 0 0
group Openings
door 2048 3 Door
startDist 1
endDist 2.6
bottom 0
top 2.1
doorType " + doorType + @"
swingLeft " + swingLeft + @"
end
end
";
	}

	/// <summary>
	/// A preferences file; the logo is the image given as a data URI.
	/// </summary>
	public static string Prefs(float lowHeadHeight, string logo)
	{
		return @"{""GlobalSetting"":[{""LowHeadHeightDistance"":" + lowHeadHeight.ToString(System.Globalization.CultureInfo.InvariantCulture) + @",""UnusableAreaThreshold"":0,""DistanceAdopted"":0.3,
""FloorMaterial"":""Carpet 3"",""FloorMaterialColour"":""#FF0000"",""CeilingMaterial"":""Plain"",""InteriorWallMaterial"":""Brick"",""ExteriorWallMaterial"":""My Mat"",
""WallLineColour"":""#0000FF"",""NorthpointCompass"":""No"",""NetInternalArea"":""No"",""SyncSettings"":""No""}],
""MeasurementTypes"":[{""TypeName"":""NIA"",""PerimeterWalls"":""Inside"",""IncludedWalls"":""Exclude unusable"",""Columns"":""Include""}],
""AreaNames"":[{""AreaName"":""Net Internal"",""MeasurementType"":""nia"",""FillColour"":""#00FF00"",""FillShading"":""50"",""ConflictIndexforWalls"":2}],
""RoomTypes"":[{""RoomTypeName"":""Bedroom"",""RoomNames"":[""Bed"",""Master Bedroom""],""AreaName"":""Net Internal"",""WallHeight"":""2.7""},
{""RoomTypeName"":""Hall"",""AreaName"":[""Net Internal"",""Gross""],""IsOutdoor"":""Yes"",""FloorMaterial"":""Marble 1"",""RoomColour"":""#00FF00""}],
""LayerNames"":[{""LayerName"":""GIA"",""AreaName"":[""Net Internal"",""Walls""]},{""AreaName"":[""X""]}],
""FloorNames"":[{""FloorName"":""First"",""OrderOfCreation"":2},{""FloorName"":""Ground"",""OrderOfCreation"":1}],
""ImagesAndWatermarks"":[{""Type"":""Logo"",""Filename"":""l.png"",""ImageData"":""" + logo + @"""},{""Type"":""Watermark"",""ImageData"":""data:image/png;base64,@@""}],
""Notes"":[{""NoteType"":""Warning"",""BackgroundColour"":""#FFFF00"",""TextColour"":""#000000"",""Notes"":[""Damp"",""Crack""]}]}";
	}

	/// <summary>
	/// An empty opening in a straight wall and one in a curved wall (a quarter circle round the
	/// origin, from (0,0,2) to (2,0,0)).
	/// </summary>
	public const string Openings = @"version 27
storey 2048 1 Ground
elevation 0
group CurrentStorey
wall 2048 2 Straight
startHeight 2.4
endHeight 2.4
thickness 0.1
isThicknessLocked False
isHeightLocked False
autoReachCeiling False
reachesCeiling True
arcHeight 0
refs Plaster
startPt 0 0 -1
endPt 4 0 -1
group Openings
opening 2048 3 Arch
startDist 1
endDist 2
bottom 0
top 2.1
end
wall 2048 4 Round
startHeight 2.4
endHeight 2.4
thickness 0.1
isThicknessLocked False
isHeightLocked False
autoReachCeiling False
reachesCeiling True
arcHeight 0.5857864
refs Plaster
startPt 0 0 2
endPt 2 0 0
group Openings
opening 2048 5 Curved
startDist 0
endDist 3.1415927
bottom 0
top 2.1
end
end
";

	/// <summary>
	/// Two rooms A and B of 3.9 by 3.9 inside their walls, sharing the Middle wall with a door;
	/// a window in B's south wall; and a room C on the floor above.
	/// </summary>
	public const string Flat = @"version 27
storey 2048 1 Ground floor
elevation 0
group CurrentStorey
wall 2048 2 South-A
startHeight 2.4
endHeight 2.4
thickness 0.1
isThicknessLocked False
isHeightLocked False
autoReachCeiling False
reachesCeiling True
arcHeight 0
refs Plaster
startPt 0 0 0
endPt 4 0 0
wall 2048 3 South-B
startHeight 2.4
endHeight 2.4
thickness 0.1
isThicknessLocked False
isHeightLocked False
autoReachCeiling False
reachesCeiling True
arcHeight 0
refs Plaster
startPt 4 0 0
endPt 8 0 0
group Openings
window 2048 10 Window
startDist 1
endDist 2
bottom 0.9
top 2.1
end
wall 2048 4 East
startHeight 2.4
endHeight 2.4
thickness 0.1
isThicknessLocked False
isHeightLocked False
autoReachCeiling False
reachesCeiling True
arcHeight 0
refs Plaster
startPt 8 0 0
endPt 8 0 4
wall 2048 5 North-B
startHeight 2.4
endHeight 2.4
thickness 0.1
isThicknessLocked False
isHeightLocked False
autoReachCeiling False
reachesCeiling True
arcHeight 0
refs Plaster
startPt 8 0 4
endPt 4 0 4
wall 2048 6 North-A
startHeight 2.4
endHeight 2.4
thickness 0.1
isThicknessLocked False
isHeightLocked False
autoReachCeiling False
reachesCeiling True
arcHeight 0
refs Plaster
startPt 4 0 4
endPt 0 0 4
wall 2048 7 West
startHeight 2.4
endHeight 2.4
thickness 0.1
isThicknessLocked False
isHeightLocked False
autoReachCeiling False
reachesCeiling True
arcHeight 0
refs Plaster
startPt 0 0 4
endPt 0 0 0
wall 2048 8 Middle
startHeight 2.4
endHeight 2.4
thickness 0.1
isThicknessLocked False
isHeightLocked False
autoReachCeiling False
reachesCeiling True
arcHeight 0
refs Plaster
startPt 4 0 0
endPt 4 0 4
group Openings
door 2048 11 Door
startDist 1
endDist 1.9
bottom 0
top 2.1
doorType Single
swingLeft False
end
room 2048 20 A
outline 0.05 0 0.05 3.95 0 0.05 3.95 0 3.95 0.05 0 3.95
room 2048 21 B
outline 4.05 0 0.05 7.95 0 0.05 7.95 0 3.95 4.05 0 3.95
end
storey 2048 30 First floor
elevation 2.7
group CurrentStorey
room 2048 31 C
outline 0 0 0 4 0 0 4 0 4 0 0 4
end
";

	/// <summary>
	/// Preferences with two areas in one layer: Net Internal (to the inside faces) ranks before
	/// Gross External (to the outside faces, with the walls between rooms).
	/// </summary>
	public const string AreaPrefs = @"{""MeasurementTypes"":[
{""TypeName"":""NIA"",""PerimeterWalls"":""Inside"",""IncludedWalls"":""Exclude"",""PerimeterDoors"":""Inside"",""PerimeterWindows"":""Inside"",""IncludedDoors"":""Exclude"",""IncludedWindows"":""Exclude""},
{""TypeName"":""GEA"",""PerimeterWalls"":""Outside"",""IncludedWalls"":""Include"",""PerimeterDoors"":""Outside"",""PerimeterWindows"":""Middle"",""IncludedDoors"":""Include"",""IncludedWindows"":""Include""}],
""AreaNames"":[{""AreaName"":""Net Internal"",""MeasurementType"":""NIA"",""ConflictIndexforWalls"":1},{""AreaName"":""Gross External"",""MeasurementType"":""GEA"",""ConflictIndexforWalls"":2}],
""LayerNames"":[{""LayerName"":""Areas"",""AreaName"":[""Net Internal"",""Gross External""]}]}";
}
