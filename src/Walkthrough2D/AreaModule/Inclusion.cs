namespace Walkthrough2D.AreaModule
{
    /// <summary>
    /// Whether a part of a room counts toward an area.
    /// </summary>
    public enum Inclusion
    {
        INCLUDE,
        EXCLUDE,
        EXCLUDE_UNUSABLE
    }
}
