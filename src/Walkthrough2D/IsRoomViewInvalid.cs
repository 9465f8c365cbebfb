namespace Walkthrough2D
{
    /// <summary>
    /// True when a room's view can no longer be shown: the room is gone, is not interior, or its
    /// floor is hidden.
    /// </summary>
    public class IsRoomViewInvalid : StateChecker
    {
        private ArchRoom room;

        public IsRoomViewInvalid(ArchRoom room)
        {
            this.room = room;
        }

        public override bool IsTrue()
        {
            return room == null || !room.isInterior || room.IsFloorHidden();
        }
    }
}
