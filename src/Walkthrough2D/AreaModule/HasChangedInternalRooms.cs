namespace Walkthrough2D.AreaModule
{
    /// <summary>
    /// What RecentUpdatedArea hands to the meshes queued for a placed object; it holds nothing,
    /// as no source reads it.
    /// </summary>
    public sealed class HasChangedInternalRooms
    {
        public HasChangedInternalRooms(ObjectRooms rooms)
        {
        }
    }
}
