/*
 * Collects the distinct rooms owning meshes of one area group. Meshes without a room are skipped,
 * and a room reached through several meshes appears once.
 */
using System.Collections.Generic;

namespace Walkthrough2D.AreaModule
{
    public sealed class FindRoomsOnArea : FindRooms
    {
        private AreaGroup group;
        static HashSet<ArchRoom> temporaryRooms = new HashSet<ArchRoom>();
        public FindRoomsOnArea(AreaGroup target)
        {
            group = target;
        }

        public ArchRoom[] Search()
        {
            foreach (AreaMesh mesh in group.allMeshes)
            {
                if (mesh.TryGetRoom(out ArchRoom result))
                {
                    temporaryRooms.Add(result);
                }
            }
            return temporaryRooms.ToCleanArray();
        }


    }
}
