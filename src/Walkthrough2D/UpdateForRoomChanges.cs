/*
 * Keeps a structure's room references and labels in step with the scene each frame. Newly added
 * rooms on the target's storey that have no RoomReference yet get one, along with a 2D room, a
 * selectable and a name label. After that, all 2D room renderers are disabled, renamed rooms
 * refresh their labels, changed measurement labels are rebuilt, label fonts follow zooming, and
 * labels flagged for update refresh together with their room reference.
 */
using Walkthrough2D;
using System.Collections.Generic;
using UnityEngine;

namespace Walkthrough2D
{
    public class UpdateForRoomChanges : IUpdateWalkthrough2D
    {
        /// <summary>
        /// A reused buffer, cleared on each population, of added rooms that still lack a
        /// RoomReference.
        /// </summary>
        private List<ArchRoom> unhandledRooms = new List<ArchRoom>();
        private W2DStructure structure;
        public void Update(W2DStructure structure)
        {
            this.structure = structure;
            // Without a target there is no storey to filter against, so the whole update is
            // skipped.
            if (structure != null && structure.target == null) {
                return;
            }

            if (structure.addedRooms.Count > 0) {
                var addedRooms = structure.addedRooms.ToArray();
                PopulateUnhandledRooms(addedRooms);
                GenerateUnhandledRoomContent(unhandledRooms);
            }

            DisableRoomRenders();

            //This should come before label refresh because
            //Measurement labels depend on name size. 
            //So renaming refresh should happen before that.
            RenameChangedRoomNames();

            //This should come after room name changes because
            //we depend on the length of the name to redraw the labels efficiently
            RenameChangeMeasurementLabels();

            EvaluateZoomSizing();

            RefreshRooms();
        }

        void DisableRoomRenders()
        {
            // Runs every frame, so a 2D room renderer that is enabled elsewhere is switched off
            // again on the next update.
            foreach (RoomReference room in structure.rooms)
            {
                if(room.view2D != null) {
                    room.view2D.visible.meshRenderer.enabled = false;
                }
            }
        }

        void PopulateUnhandledRooms(ArchRoom[] rooms)
        {
            unhandledRooms.Clear();
            foreach (ArchRoom room in rooms)
            {
                // Null rooms, rooms that already have a reference and rooms on a different storey
                // from the target are skipped.
                if (room == null || IsRoomOnRoomReference(room) || !room.IsOnSameStorey(structure.target))
                    continue;
                unhandledRooms.Add(room);
            }
        }

        bool IsRoomOnRoomReference(ArchRoom room)
        {
            foreach (RoomReference item in structure.rooms)
            {
                if (item.archRoom == room)
                    return true;
            }
            return false;
        }

        void GenerateUnhandledRoomContent(List<ArchRoom> rooms)
        {
            foreach (ArchRoom room in rooms)
            {
                GenerateRoomContent(room);
            }
        }

        void GenerateRoomContent(ArchRoom room)
        {
            // Floors that fail IsValidFloor get no reference, label or selectable.
            if (!RoomReference.IsValidFloor(room.gameObject))
                return;                 //No need to update, as we have bypassed generating content for the specific archRoom
            
            var roomReference = RoomReference.Create(room.floorObj.GetComponent<MeshRenderer>());            
            roomReference.SetRelatedWalls(structure.walls);
            RoomReference.Create2DRoom(structure.roomHolder.transform, roomReference);
            roomReference.AddSelectable(structure.selectables, structure.camera.unityCamera, structure.roomhighlightMaterial);
            CreateRoomLabels.CreateRoomName(room, structure);

            //Add given room reference to our reference
            if(!structure.rooms.Contains(roomReference))
                structure.rooms.Add(roomReference);

            // Every room, not only the new one, has its walls and selectable set again, so adding
            // n rooms in one frame repeats this pass n times.
            UpdateRoomSelectables();
        }

        void UpdateRoomSelectables()
        {
            for (int i = 0; i < structure.rooms.Count; i++)
            {
                RoomReference currentRoom = structure.rooms[i];
                currentRoom.SetRelatedWalls(structure.walls);
                currentRoom.AddSelectable(structure.selectables, structure.camera.unityCamera, structure.roomhighlightMaterial);
            }
        }
        
        void RenameChangedRoomNames()
        {
            foreach (SceneElement scElement in SceneTrackers.changedRoomName)
            {
                foreach (RoomLabel roomLabel in structure.roomLabels)
                {
                    // Only the first label whose room matches the changed floor is refreshed.
                    if (roomLabel.room == scElement.floor)
                    {
                        roomLabel.RefreshName();
                        break;
                    }
                }
            }
        }

        void RenameChangeMeasurementLabels()
        {
            //This should only affect those labels, whose vertice length change.
            foreach (MetricLabel metricLabel in structure.metricLabels)
            {
                // Only labels that report a change are rebuilt.
                if (metricLabel.IsChanged()) {
                    metricLabel.Recreate();
                }
            }
        }

        void EvaluateZoomSizing()
        {
            // Font sizes are recalculated only while a zoom is in progress.
            if(structure.zoomPanState.isZooming) {
                foreach (RoomLabel label in structure.roomLabels)
                {
                    label.SetFontSize();
                }
            }
        }

        void RefreshRooms() 
        {
            foreach (RoomLabel label in structure.roomLabels)
            {
                // The matching RoomReference is refreshed along with the label; FindRoomReference
                // throws if none exists for the label's room.
                if (label.view.needsModifyUpdate.IsTrue())
                {
                    label.Refresh();
                    //We know that labels will always be sandwiched between room references
                    FindRoomReference(label).Refresh();
                }
            }
        }

        /// <summary>
        /// A linear search by archRoom that returns the first match.
        /// </summary>
        RoomReference FindRoomReference(RoomLabel label)
        {
            foreach (RoomReference item in structure.rooms)
            {
                if(item.archRoom == label.room)
                {
                    return item;
                }
            }
            throw new System.Exception("Invalid Use Case: We always expectg a RoomReference with a RoomLabel");
        }
    }
}
