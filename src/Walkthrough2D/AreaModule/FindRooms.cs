namespace Walkthrough2D.AreaModule
{
    /// <summary>
    /// A search for rooms.
    /// </summary>
    public interface FindRooms
    {
        ArchRoom[] Search();
    }
}
