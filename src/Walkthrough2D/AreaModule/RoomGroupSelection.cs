/*
 * Works out which area meshes a room contributes to an area group under the group's measurement
 * rules. GetResult builds an instance and runs Evaluate once; after that the sets are only read.
 * Evaluate classifies the room's perimeter and shared walls and their openings into related or
 * excluded meshes. It then adds the ceiling, unusable area, stairs and columns as configured and
 * removes meshes denied by other groups of the layer. Finally it prunes nulls and lists the
 * lower-priority groups that already hold related meshes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Walkthrough2D.AreaModule
{
    public sealed class RoomGroupSelection
    {
        public AreaGroup selectingGroup { get; internal set; }
        public ArchRoom selected { get; internal set; }

        /// <summary>
        /// related holds the meshes to select. relatedExternalSide holds the subset that are outer
        /// faces of the room's walls or openings, used for same-order conflicts.
        /// </summary>
        private HashSet<AreaMesh> related;
        private HashSet<AreaMesh> relatedExternalSide;
        public bool IsRelated(AreaMesh mesh)
        {
            return related.Contains(mesh);
        }

        private HashSet<AreaMesh> excluded;
        public bool IsExcluded(AreaMesh mesh)
        {
            return excludedIncludeType.Contains(mesh);
        }

        /// <summary>
        /// Meshes left out explicitly include faces of EXCLUDE shared walls and openings and the
        /// unchosen mesh of each perimeter opening. They also include the plaster meshes of matched
        /// shared-wall openings.
        /// </summary>
        public HashSet<AreaMesh> excludedIncludeType { get; private set; }

        private HashSet<AreaMesh> denied;
        public bool IsDenied(AreaMesh mesh)
        {
            return denied.Contains(mesh);
        }

        /// <summary>
        /// Maps each group that already holds a related mesh, or its paired opening mesh, without
        /// priority over the selecting group, to those meshes.
        /// </summary>
        public Dictionary<AreaGroup, HashSet<AreaMesh>> overriden { get; internal set; }

        private MeasurementType measurementType;

        private RoomGroupSelection()
        {

        }

        public static RoomGroupSelection GetResult(AreaGroup areaGroup, AreaMesh selected)
        {
            // The room is the floor of the mesh's scene element. With no scene element, the room
            // is null and every set comes out empty.
            ArchRoom selectedRoom = selected.sceneElement != null ? selected.sceneElement.floor : null;
            return GetResult(areaGroup, selectedRoom);
        }

        public static RoomGroupSelection GetResult(AreaGroup areaGroup, ArchRoom select)
        {
            RoomGroupSelection result = new RoomGroupSelection { selectingGroup = areaGroup, selected = select };
            result.Evaluate();
            return result;
        }

        private Inclusion includedWallType { get { return measurementType.includedWalls; } }
        private Inclusion includedDoorType { get { return measurementType.includedDoors; } }
        private Inclusion includeWindowType { get { return measurementType.includedWindow; } }

        private void Evaluate()
        {
            overriden = new Dictionary<AreaGroup, HashSet<AreaMesh>>();
            relatedExternalSide = new HashSet<AreaMesh>();
            denied = new HashSet<AreaMesh>();
            related = new HashSet<AreaMesh>();
            excluded = new HashSet<AreaMesh>();
            excludedIncludeType = new HashSet<AreaMesh>();
            // All sets are created before the early returns, so a result with no room, area type
            // or measurement type answers false to every query.
            if (selected == null || selectingGroup.areaType == null)
            {
                return;
            }
            measurementType = selectingGroup.areaType.measurementType;
            
            if (measurementType == null)
            {
                return;
            }

            FindRelevantRoomSides roomSides = new FindRelevantRoomSides(selected, selectingGroup);

            foreach (RoomSide<WallSide> side in roomSides.perimeterSides)
            {
                FindPerimeterElements(related, side);
            }

            foreach (RoomSide<WallSide> side in roomSides.includedSides)
            {
                FindIncludedElements(side);
            }

            // The ceiling counts only for INCLUDE low head height. The unusable mesh is added
            // unless columns are EXCLUDE_UNUSABLE, and stairs and columns themselves are added
            // only for INCLUDE.
            if (measurementType.lowHeadHeight == Inclusion.INCLUDE)
            {
                related.Add(selected.ceilingAreamesh);
            }

            if (measurementType.columns != Inclusion.EXCLUDE_UNUSABLE)
            {
                related.Add(selected.unusableAreaMesh);
            }
            AddObjectSelection(selected, measurementType.columns, measurementType.stairs, related);

            // Conflicts are removed before nulls are pruned and before overrides are looked up, so
            // overrides come only from meshes left in related.
            RemoveConflicts();

            related.RemoveNull();

            FindOverridenSelection(selectingGroup);
        }

        private void FindPerimeterElements(HashSet<AreaMesh> related, RoomSide<WallSide> side)
        {
            AddWallOpenings(side.wall, side.inside, side.outside, measurementType.perimeterDoors,
                measurementType.perimeterWindows);

            SideType wallsInclusion = measurementType.perimeterWalls;
            // MIDDLE adds the inner wall face, and OUTSIDE adds both the inner and outer faces.
            // Any other value adds no wall face, though openings were already handled above.
            if (wallsInclusion == SideType.MIDDLE || wallsInclusion == SideType.OUTSIDE)
            {
                related.Add(side.inside.areaMesh);
            }
            if(wallsInclusion == SideType.OUTSIDE)
            {
                AddRelatedExternal(side.outside.areaMesh);
            }
        }

        private void FindIncludedElements(RoomSide<WallSide> side)
        {
            // A shared wall under INCLUDE adds both faces, the outer one also as external. Under
            // EXCLUDE, both faces are excluded; other values change nothing here.
            if (includedWallType == Inclusion.INCLUDE)
            {
                related.Add(side.inside.areaMesh);
                AddRelatedExternal(side.outside.areaMesh);
            }
            else if (includedWallType == Inclusion.EXCLUDE)
            {
                excludedIncludeType.Add(side.inside.areaMesh);
                excludedIncludeType.Add(side.outside.areaMesh);
            }

            List<Opening> openings = side.wall.openings;
            // The same openings pass twice: once collecting INCLUDE types into related, and once
            // collecting EXCLUDE types into the excluded set.
            AddIncludedOpening(related, openings, 
                measurementType.includedDoors, measurementType.includedWindow, Inclusion.INCLUDE);
            AddIncludedOpening(excludedIncludeType, openings, 
                measurementType.includedDoors, measurementType.includedWindow, Inclusion.EXCLUDE);
        }

        private void FindOverridenSelection(AreaGroup areaGroup)
        {
            foreach(AreaMesh item in related)
            {
                FindOverrideByItem(item, areaGroup);
                AreaMesh similarSide = GetSimilarSide(item);
                if (similarSide != null)
                {
                    FindOverrideByItem(similarSide, areaGroup);
                }
            }
        }

        private void FindOverrideByItem(AreaMesh item, AreaGroup areaGroup)
        {
            AreaGroup prevGroup = item.GetConfictGroup(areaGroup);
            if (prevGroup == null)
            {
                return;
            }
            // A previous group with priority keeps its mesh and is not reported.
            if(prevGroup.IsPriorityThan(areaGroup))
            {
                return;
            }
            
            HashSet<AreaMesh> overridemeshes;
            if (!overriden.TryGetValue(prevGroup, out overridemeshes))
            {
                overridemeshes = new HashSet<AreaMesh>();
                overriden.Add(prevGroup, overridemeshes);
            }

            overridemeshes.Add(item);
        }

        private void RemoveConflicts()
        {
            FindDeniedMesh();
            foreach (AreaMesh denyMesh in denied)
            {
                related.Remove(denyMesh);
            }
        }

        private void FindDeniedMesh()
        {
            // Lower-order groups deny any of their meshes that this room marked related.
            // Equal-order groups deny only the outer faces marked external, and higher-order
            // groups deny nothing. For lower and equal groups, each mesh's paired opening mesh is
            // denied whether or not it was related.
            foreach(AreaGroup group in selectingGroup.GetOtherAreaFromLayer())
            {
                AreaMesh[] otherMesh = group.allMeshes;

                if (group.order < selectingGroup.order)
                {
                    foreach (AreaMesh mesh in otherMesh)
                    {
                        if (related.Contains(mesh))
                        {
                            denied.Add(mesh);
                        }
                        TryAddSimilarSide(mesh, denied);
                    }
                }
                else if(group.order == selectingGroup.order)
                {
                    foreach (AreaMesh mesh in otherMesh)
                    {
                        if (relatedExternalSide.Contains(mesh))
                        {
                            denied.Add(mesh);
                        }
                        TryAddSimilarSide(mesh, denied);
                    }
                }
            }
        }

        private static void TryAddSimilarSide(AreaMesh mesh, HashSet<AreaMesh> set)
        {
            AreaMesh similarSide = GetSimilarSide(mesh);
            if(similarSide != null)
            {
                set.Add(similarSide);
            }
        }

        /// <summary>
        /// Returns the paired mesh of an opening side, area mesh to plaster mesh and back. Any
        /// other mesh, or one matching neither, gives null.
        /// </summary>
        private static AreaMesh GetSimilarSide(AreaMesh mesh)
        {
            SceneElement el = mesh.sceneElement;
            if (el == null || !el.IsOpeningSide)
            {
                return null;
            }

            OpeningSide openingSide = el.openingSide;
            if(openingSide.areaMesh == mesh)
            {
                return openingSide.plasterMesh;
            }
            if(openingSide.plasterMesh == mesh)
            {
                return openingSide.areaMesh;
            }
            return null;
        }

        private void AddWallOpenings(Wall wall, WallSide inside, WallSide outside,
            SideType doorType, SideType windowType)
        {
            bool includeDoor = doorType != SideType.INSIDE; 
            bool includeWindow = windowType != SideType.INSIDE;

            // The threshold is half the wall's internal height, capped at 2.75. A 3.0 wall gives
            // 1.375 and a 2.4 wall gives 1.2; taller openings count as large.
            float safeVertHalfHeight = Mathf.Min(wall.internalHeight, 2.75f) / 2f;
            foreach (Opening opening in wall.openings)
            {
                OpeningSide openingSide = opening.GetOpeningSide(inside);

                bool isLargeHeight = openingSide.opening.Height() > safeVertHalfHeight;
                bool changeByDoor = doorType == SideType.DOMINANT && opening.isDoor;
                bool changeByWindow = windowType == SideType.DOMINANT && opening.isWindow;
                
                AreaMesh inSideMesh, excludedMesh;

                // Under DOMINANT, a large door or window counts by its plaster mesh and excludes
                // its area mesh. Every other opening does the reverse.
                if (isLargeHeight && (changeByDoor || changeByWindow))
                {
                    inSideMesh = openingSide.plasterMesh;
                    excludedMesh = openingSide.areaMesh;
                }
                else
                {
                    inSideMesh = openingSide.areaMesh;
                    excludedMesh = openingSide.plasterMesh;
                }

                AreaMesh outSide = opening.GetOpeningSide(outside).areaMesh;

                // An INSIDE setting adds nothing for that kind. An opening that is neither a door
                // nor a window is not added, but its excluded mesh is still recorded below.
                if (includeDoor && opening.isDoor)
                {
                    AddOpeningSide(related, doorType, isLargeHeight, 
                       inSideMesh, outSide);
                }
                else if (includeWindow && opening.isWindow)
                {
                    AddOpeningSide(related, windowType, isLargeHeight, 
                       inSideMesh, outSide);
                }

                excludedIncludeType.Add(excludedMesh);

                // The outer opening face is tracked as external only when it actually entered
                // related.
                if (related.Contains(outSide))
                {
                    relatedExternalSide.Add(outSide);
                }
            }
        }

        /// <summary>
        /// isLargeHeight only matters for DOMINANT, where the inner mesh is added only for large
        /// openings.
        /// </summary>
        private static void AddOpeningSide(HashSet<AreaMesh> set, SideType type, bool isLargeHeight,
            AreaMesh inside, AreaMesh outside)
        {
            // MIDDLE and OUTSIDE take the inner mesh at any height; INSIDE takes nothing.
            if (type == SideType.MIDDLE || type == SideType.OUTSIDE || (type == SideType.DOMINANT && isLargeHeight == true))
            {
                set.Add(inside);
            }

            // Only OUTSIDE adds the outer face, so DOMINANT with a large opening adds just the
            // inner mesh.
            if (type == SideType.OUTSIDE)
            {
                set.Add(outside);
            }
        }

        private void AddIncludedOpening(HashSet<AreaMesh> set, IEnumerable<Opening> openings, 
            Inclusion doorType, Inclusion windowType, Inclusion inclusionType)
        {
            foreach (Opening opening in openings)
            {
                bool isAdd = false;
                // Doors are tested before windows. A matched opening adds the area mesh of each of
                // its sides to the set and marks each plaster mesh excluded.
                if(doorType == inclusionType && opening.isDoor)
                {
                    isAdd = true;
                }
                else if (windowType == inclusionType && opening.isWindow)
                {
                    isAdd = true;
                }
                if (isAdd == false)
                {
                    continue;
                }
                foreach (OpeningSide side in opening.oSides)
                {
                    set.Add(side.areaMesh);
                    excludedIncludeType.Add(side.plasterMesh);
                }
            }
        }

        private void AddRelatedExternal(AreaMesh externalSide)
        {
            related.Add(externalSide);
            relatedExternalSide.Add(externalSide);
        }

        private static void AddObjectSelection(ArchRoom archRoom,
            Inclusion columnInclusion, Inclusion stairInclusion, HashSet<AreaMesh> positives)
        {
            // Stairs and columns come from the room's objects; each list is used only when its
            // inclusion is INCLUDE.
            FindRoomObjects.GetStairsAndColumns(archRoom, out Stairs[] stairsList, out Column[] columns);
            if (stairInclusion == Inclusion.INCLUDE)
            {
                foreach (Stairs stairs in stairsList)
                {
                    positives.Add(stairs.areaMesh);
                }
            }
            if (columnInclusion == Inclusion.INCLUDE)
            {
                foreach (Column column in columns)
                {
                    positives.Add(column.areaMesh);
                }
            }
        }
    }
}
