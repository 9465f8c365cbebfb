using System.Collections.Generic;

namespace Walkthrough2D.AreaModule
{
    /// <summary>
    /// The rooms a placed object stood in when it was taken, to tell later whether it moved to
    /// others.
    /// </summary>
    public sealed class HasChangedInternalRooms
    {
        readonly ObjectRooms rooms;
        readonly HashSet<ArchRoom> before;

        public HasChangedInternalRooms(ObjectRooms rooms)
        {
            this.rooms = rooms;
            before = new HashSet<ArchRoom>(rooms.FindRooms());
        }

        public bool HasChanged()
        {
            return !before.SetEquals(rooms.FindRooms());
        }
    }
}
