/*
 * Records, for each area mesh checked, which of its groups hold it explicitly. GetResult builds an
 * instance around a target room, runs the scan once, and the result is then only read through
 * GetExplicitArea. GetExplicitArea returns null for a null mesh and for a mesh with no explicit
 * group.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Walkthrough2D.AreaModule
{
    public sealed class ExplicitSideSelections
    {
        /// <summary>
        /// A key exists only for a mesh with at least one explicit group, so a mesh missing here
        /// has none.
        /// </summary>
        private Dictionary<AreaMesh, HashSet<AreaGroup>> explicitElements = new Dictionary<AreaMesh, HashSet<AreaGroup>>();

        private ArchRoom archRoom;

        private ExplicitSideSelections()
        {

        }

        public static ExplicitSideSelections GetResult(ArchRoom targetRoom, IEnumerable<AreaMesh> toCheck)
        {
            ExplicitSideSelections result = new ExplicitSideSelections { archRoom = targetRoom };
            result.Find(toCheck);
            return result;
        }

        public HashSet<AreaGroup> GetExplicitArea(AreaMesh areaMesh)
        {
            if(areaMesh == null)
            {
                return null;
            }
            HashSet<AreaGroup> groups = null;
            explicitElements.TryGetValue(areaMesh, out groups);
            return groups;
        }

        private void Find(IEnumerable<AreaMesh> toCheck)
        {
            foreach (AreaMesh areaMesh in toCheck)
            {
                if(areaMesh == null)
                {
                    continue;
                }
                AreaGroup[] groups = areaMesh.groups;
                // Without a target room or its floor mesh, nothing is recorded, so every lookup
                // then returns null.
                if (archRoom == null || archRoom.floorAreaMesh == null)
                {
                    continue;
                }
                foreach (AreaGroup group in groups)
                {
                    if (areaMesh.IsExplicitInGroup(group))
                    {
                        AddExplicitElement(areaMesh, group);
                    }
                }
            }
        }

        private void AddExplicitElement(AreaMesh mesh, AreaGroup area)
        {
            HashSet<AreaGroup> groups;
            // A mesh's set is created with its first explicit group. Later groups join the same
            // set, and duplicates collapse.
            if (!explicitElements.TryGetValue(mesh, out groups))
            {
                groups = new HashSet<AreaGroup>();
                explicitElements.Add(mesh, groups);
            }
            groups.Add(area);
        }

    }
}
