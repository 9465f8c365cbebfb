/*
 * Splits a room's perimeter wall sides, and the openings on those walls, into two groups for one
 * area. Sides whose outer face is an inner perimeter face of another room in the area become
 * included; all other sides become perimeter. The constructor does all the work and fills the four
 * arrays. Static sets act as scratch storage and are emptied as each array is taken, so they start
 * empty for the next instance.
 */
using System.Collections.Generic;

namespace Walkthrough2D.AreaModule
{
    public sealed class FindRelevantRoomSides
    {
        private ArchRoom targetRoom;
        private AreaGroup targetArea;

        public RoomSide<WallSide>[] perimeterSides { get; private set; }
        public RoomSide<OpeningSide>[] perimeterOpenings { get; private set; }

        public RoomSide<WallSide>[] includedSides { get; private set; }
        public RoomSide<OpeningSide>[] includedOpenings { get; private set; }

        static HashSet<RoomSide<WallSide>> perimeterWallSet = new HashSet<RoomSide<WallSide>>();
        static HashSet<RoomSide<OpeningSide>> perimeterOpeningSet = new HashSet<RoomSide<OpeningSide>>();

        static HashSet<RoomSide<WallSide>> includedWallSet = new HashSet<RoomSide<WallSide>>();
        static HashSet<RoomSide<OpeningSide>> includedOpeningSet = new HashSet<RoomSide<OpeningSide>>();

        static HashSet<WallSide> tmpOtherWallSet = new HashSet<WallSide>();

        private FindRelevantRoomSides()
        {
        }

        public FindRelevantRoomSides(ArchRoom room, AreaGroup area)
        {
            targetRoom = room;
            targetArea = area;

            HashSet<WallSide> otherRoomSides = FindOtherRoomSides();
            foreach (RoomSide<WallSide> roomSide in new FindPerimeterSides(targetRoom).Search())
            {
                if (otherRoomSides.Contains(roomSide.outside)){
                    AddSides(roomSide, ref includedWallSet, ref includedOpeningSet);
                }
                else
                {
                    AddSides(roomSide, ref perimeterWallSet, ref perimeterOpeningSet);
                }
            }

            perimeterSides = ToCleanArray(perimeterWallSet);
            perimeterOpenings = ToCleanArray(perimeterOpeningSet);
            includedSides = ToCleanArray(includedWallSet);
            includedOpenings = ToCleanArray(includedOpeningSet);
        }

        private static void AddSides(RoomSide<WallSide> side,
            ref HashSet<RoomSide<WallSide>> wallSides, ref HashSet<RoomSide<OpeningSide>> openingSides)
        {
            List<Opening> openings = side.wall.openings;
            wallSides.Add(side);
            foreach (Opening opening in openings)
            {
                // Each opening on the wall becomes a RoomSide pairing its face on the inner wall
                // face with its face on the outer one, tied to the same wall.
                RoomSide<OpeningSide> roomOpening = new RoomSide<OpeningSide>(opening.GetOpeningSide(side.inside), opening.GetOpeningSide(side.outside), side.wall);
                openingSides.Add(roomOpening);
            }
        }

        private static RoomSide<T>[] ToCleanArray<T>(HashSet<RoomSide<T>> set)
        {
            // Copies the static set and then clears it, which lets the next instance reuse it.
            RoomSide<T>[] result = set.ToArray();
            set.Clear();
            return result;
        }

        /// <summary>
        /// A perimeter side is included only when another room found on the area lies on the
        /// wall's other face.
        /// </summary>
        private HashSet<WallSide> FindOtherRoomSides()
        {
            // Rooms are found through the area's meshes; if the target room is among them, it is
            // skipped below.
            ArchRoom[] areaRooms = new FindRoomsOnArea(targetArea).Search();

            HashSet<WallSide> result = new HashSet<WallSide>();
            foreach (ArchRoom room in areaRooms)
            {
                if (room == targetRoom)
                {
                    continue;
                }
                foreach (RoomSide<WallSide> side in new FindPerimeterSides(room).Search())
                {
                    // Inner faces are collected because a side of the target room counts as
                    // included when its outer face is one of them.
                    tmpOtherWallSet.Add(side.inside);
                }
            }
            // The static scratch set is copied into a fresh set before it is cleared, so the
            // returned set stays valid.
            result.AddRange(tmpOtherWallSet);

            tmpOtherWallSet.Clear();

            return result;
        }

    }
}
