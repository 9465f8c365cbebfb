/*
 * Gathers the stairs and columns of a room's storey whose positions fall inside the room's
 * outline, and returns them as arrays.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Walkthrough2D.AreaModule
{
    public static class FindRoomObjects
    {
        /// <summary>
        /// The stairs and columns of the room's storey that stand inside its outline.
        /// </summary>
        public static void GetStairsAndColumns(ArchRoom room, out Stairs[] stairs, out Column[] columns)
        {
            List<Stairs> foundStairs = new List<Stairs>();
            List<Column> foundColumns = new List<Column>();
            // Only the transform's position is tested, so a stair or column counts as inside only
            // when its pivot is.
            foreach (Stairs s in room.storey.GetComponentsInChildren<Stairs>())
            {
                if (room.Contains(s.transform.position))
                    foundStairs.Add(s);
            }
            foreach (Column c in room.storey.GetComponentsInChildren<Column>())
            {
                if (room.Contains(c.transform.position))
                    foundColumns.Add(c);
            }
            // Both outputs are always set, as empty arrays when nothing matches.
            stairs = foundStairs.ToArray();
            columns = foundColumns.ToArray();
        }
    }
}
