/*
 * Builds one RoomGroup per room found on an area and returns the groups with the rooms of a chosen
 * storey first. Each SortedRooms call searches the area again and rebuilds every group before
 * ordering them.
 */
using System.Collections.Generic;

namespace Walkthrough2D.AreaModule
{
    public sealed class AreaRoomGroups
    {
        public static readonly RoomGroup[] EMPTY = new RoomGroup[0];
        /// <summary>
        /// Scratch list shared by every instance. SortedRooms empties it before returning, so the
        /// next call starts clean.
        /// </summary>
        private static List<RoomGroup> _sortedRooms = new List<RoomGroup>();

        private AreaGroup area;
        private RoomGroup[] _rooms = EMPTY;

        public AreaRoomGroups(AreaGroup area)
        {
            this.area = area;
        }

        private void FindRooms()
        {
            FindRoomsOnArea finder = new FindRoomsOnArea(area);
            ArchRoom[] rooms = finder.Search();
            _rooms = new RoomGroup[rooms.Length];
            for (int i = 0; i < rooms.Length; i++)
            {
                _rooms[i] = new RoomGroup(rooms[i], area);
                _rooms[i].UpdateGroup();
            }
        }

        public RoomGroup[] SortedRooms(Storey topPriority)
        {
            FindRooms();
            // insertIndex marks the end of the priority block, so priority rooms keep their
            // relative order. For example, rooms A (priority), B and C (priority) come out as A,
            // C, B.
            int insertIndex = 0;
            foreach (RoomGroup room in _rooms)
            {
                if (room.target.storey == topPriority)
                {
                    _sortedRooms.Insert(insertIndex, room);
                    insertIndex++;
                }
                else
                {
                    _sortedRooms.Add(room);
                }
            }
            RoomGroup[] result = _sortedRooms.ToArray();
            _sortedRooms.Clear();
            return result;
        }
    }
}
