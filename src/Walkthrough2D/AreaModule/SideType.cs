namespace Walkthrough2D.AreaModule
{
    /// <summary>
    /// Where an area meets a wall, door or window at its edge.
    /// </summary>
    public enum SideType
    {
        INSIDE,
        MIDDLE,
        OUTSIDE,
        DOMINANT
    }
}
