namespace Walkthrough2D.AreaModule
{
    /// <summary>
    /// How an area is measured: which side of the perimeter walls, doors and windows it runs to,
    /// and what inside it counts.
    /// </summary>
    public class MeasurementType
    {
        public string name;
        public SideType perimeterWalls;
        public Inclusion includedWalls;
        public SideType perimeterDoors;
        public Inclusion includedDoors;
        public SideType perimeterWindows;
        public Inclusion includedWindow;
        public Inclusion lowHeadHeight;
        public Inclusion columns;
        public Inclusion stairs;
    }
}
