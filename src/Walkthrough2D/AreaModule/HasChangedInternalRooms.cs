namespace Walkthrough2D.AreaModule
{
    /// <summary>
    /// The check, shared by the meshes queued for a placed object, of whether it changed rooms.
    /// </summary>
    public sealed class HasChangedInternalRooms
    {
        public HasChangedInternalRooms(ObjectRooms rooms)
        {
        }
    }
}
