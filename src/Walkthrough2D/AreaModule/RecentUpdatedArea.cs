/*
 * Accumulates changes so that area meshes can be updated in one pass. Wall, opening and
 * placed-object changes queue mesh sources, while rooms are queued only while a room-changing user
 * or undo action is in progress. PopulateForUpdatesAreaMeshes drains the queues: it first expands
 * each interior room into its related meshes, then resolves every valid source to its mesh.
 * Highlight show and hide requests and the room-action flag last until OnLateUpdate clears them.
 */
using System.Collections.Generic;

namespace Walkthrough2D.AreaModule
{
    public sealed class RecentUpdatedArea
    {
        private HashSet<AreaGroup> _onShowGroupHighlight = new HashSet<AreaGroup>();
        private HashSet<AreaGroup> _onHideGroupHighlight = new HashSet<AreaGroup>();

        private HashSet<ArchRoom> updatedRooms = new HashSet<ArchRoom>();
        private HashSet<IUpdateMeshSource> updatedMeshes = new HashSet<IUpdateMeshSource>();

        private bool hasRoomUpdateAction = false;

        public IEnumerable<AreaGroup> onShowGroupHighlight { get { return _onShowGroupHighlight; } }
        public IEnumerable<AreaGroup> onHideGroupHighlight { get { return _onHideGroupHighlight; } }

        public HashSet<AreaMesh> PopulateForUpdatesAreaMeshes()
        {
            // Rooms are expanded before the mesh sources are read, so the meshes they add come
            // back in this same call. Non-interior rooms contribute nothing.
            updatedRooms.RemoveNull();

            foreach (ArchRoom room in updatedRooms)
            {
                if (room.isInterior)
                {
                    RoomRelatedObjects related = new RoomRelatedObjects(room);
                    related.Populate(false);
                    foreach (AreaMesh a in related.all)
                        AddAreaMesh(a, null);
                }
            }
            updatedRooms.Clear();

            updatedMeshes.RemoveNull();
            HashSet<AreaMesh> result = new HashSet<AreaMesh>();
            foreach (IUpdateMeshSource srcMesh in updatedMeshes)
            {
                // Sources that report themselves invalid are dropped. Both queues end empty, so
                // each change is returned once.
                if (srcMesh.IsValid())
                {
                    result.Add(srcMesh.Get());
                }
            }
            updatedMeshes.Clear();
            return result;
        }

        public void AddWall(Wall wall, bool ignoreOpening = false)
        {
            if (wall == null)
            {
                return;
            }
            // Both wallVecs entries are queued. ignoreOpening skips the wall's openings.
            AddUpdatedSource(new WallVecSource(wall.wallVecs[0]));
            AddUpdatedSource(new WallVecSource(wall.wallVecs[1]));

            if (ignoreOpening)
            {
                return;
            }

            foreach (Opening opening in wall.openings)
            {
                TryAddOpening(opening);
            }
        }

        public void TryAddOpening(Opening opening)
        {
            if (opening == null)
            {
                return;
            }
            // Each opening queues four meshes: the area and plaster meshes of both its sides.
            AddAreaMesh(opening.oSides[0].areaMesh, null);
            AddAreaMesh(opening.oSides[0].plasterMesh, null);

            AddAreaMesh(opening.oSides[1].plasterMesh, null);
            AddAreaMesh(opening.oSides[1].areaMesh, null);
        }

        public void AddFromUndo(UnityEngine.GameObject toCheck, UndoType undoType)
        {
            switch (undoType)
            {
                // Create and move refresh the placed object. Paste tries both the opening and the
                // object lookups, the object without the room-change check. Other undo types queue
                // nothing.
                case UndoType.CreateObject:
                case UndoType.MoveObject:
                    TryAddPlaceobject(CameraController.GetObjectInfo(toCheck));
                    break;
                case UndoType.Paste:
                    TryAddOpening(CameraController.GetOpening(toCheck));
                    TryAddPlaceobject(CameraController.GetObjectInfo(toCheck), false);
                    break;
            }
        }

        public void TryAddPlaceobject(ObjectInfo toAdd, bool checkIfRoomChanged = true)
        {
            if(toAdd == null)
            {
                return;
            }

            // One change checker is built for the object's related room and shared by every source
            // queued here. It is null when checking is off.
            HasChangedInternalRooms changeChecker = checkIfRoomChanged ? new HasChangedInternalRooms(toAdd.relatedRoom) : null;
            Column column = toAdd.GetColumn();
            // A column queues its own mesh plus the unusable-area mesh of each room its related
            // room finds. Otherwise stairs queue their area and hole meshes, and an object with
            // neither queues nothing.
            if (column)
            {
                AddAreaMesh(column.areaMesh, changeChecker);
                foreach (ArchRoom testRoom in toAdd.relatedRoom.FindRooms())
                {
                    AddAreaMesh(testRoom.unusableAreaMesh, changeChecker);   
                }
            }
            else
            {
                Stairs stairs = toAdd.GetStairs();
                if (stairs)
                {
                    AddAreaMesh(stairs.areaMesh, changeChecker);
                    AddAreaMesh(stairs.holeMesh, changeChecker);
                }
            }
        }

        private void AddAreaMesh(AreaMesh areaMesh, HasChangedInternalRooms hasChangeRoom)
        {
            // A null mesh is logged and skipped rather than queued.
            if(areaMesh == null)
            {
                Utils.LogError("AreaMesh will not be updated, use other source for UpdateRequest");
                return;
            }
            AddUpdatedSource(new DefaultSource(areaMesh, hasChangeRoom));
        }

        private void AddUpdatedSource(IUpdateMeshSource source)
        {
            updatedMeshes.Add(source);
        }

        static readonly HashSet<UndoType> ROOM_UPDATE_TRIGGER = new HashSet<UndoType>
        {
            UndoType.DeleteWall,
            UndoType.MergeWalls,
            UndoType.MoveRoom,
            UndoType.ChangeRoom
        };

        public void TryAddRoom(ArchRoom archRoom)
        {
            if (HadRoomUpdateUserAction())
            {
                updatedRooms.Add(archRoom);
            }
        }

        private bool HadRoomUpdateUserAction()
        {
            // With no current undo action, the type stays Unknown, which is not a trigger.
            UndoType type = UndoType.Unknown;
            if (UndoAction.current != null)
            {
                type = UndoAction.current.type;
            }
            // True if a trigger action was reported earlier, or if an open undo action has a
            // trigger type. For example, an open MoveRoom action lets rooms queue before
            // OnNewUserAction is called.
            return hasRoomUpdateAction || (UndoAction.isOpen && ROOM_UPDATE_TRIGGER.Contains(type));
        }

        public void OnNewUserAction(UndoType type)
        {
            // The flag only turns on here; OnLateUpdate resets it.
            hasRoomUpdateAction = hasRoomUpdateAction || ROOM_UPDATE_TRIGGER.Contains(type);
        }

        public void RequestShowHighlight(AreaGroup group)
        {
            if (group != null)
            {
                _onShowGroupHighlight.Add(group);
            }
        }

        public void RequestHideHighlight(AreaGroup group)
        {
            if (group != null)
            {
                _onHideGroupHighlight.Add(group);
            }
        }

        public void OnResetScene()
        {
            // Only queued mesh sources are dropped; queued rooms, highlight requests and the
            // action flag stay as they are.
            updatedMeshes.Clear();
        }

        public void OnLateUpdate()
        {
            _onShowGroupHighlight.Clear();
            _onHideGroupHighlight.Clear();
            hasRoomUpdateAction = false;
        }
    }
}
