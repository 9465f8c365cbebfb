/*
 * Creates the empty holder GameObjects of a W2DStructure, stores each in its field, and records
 * each in structure.holders through Add. It then draws walls if enabled and builds Layers2D from
 * the global, room and 3D room-label holders. Add writes to targetStructure, so Generate sets that
 * field and the holder list before the first Add.
 */
using System.Collections.Generic;
using UnityEngine;
using Walkthrough2D.Sketch;

namespace Walkthrough2D
{
    public class CreateHolders : IGenerateWalkthrough2D
    {
        private string _globalHolderName;
        private W2DStructure targetStructure;
        private bool willCreateWalls;
        private bool willCreateRooms; 

        public CreateHolders(string globalHolderName, bool willCreateWalls = true, bool willCreateRooms = true)
        {
            this.willCreateWalls = willCreateWalls;
            this.willCreateRooms = willCreateRooms;
            _globalHolderName = globalHolderName;
        }

        public void Generate(W2DStructure structure)
        {
            // In preview mode the flag passed to CreateHolderAndRooms is false. Create2DRooms
            // below still runs whenever willCreateRooms is true.
            bool isOnPreviewMode = MainSystem.shared.preview.isOnPreviewMode;

            this.targetStructure = structure;

            // old structures pseudo struct type
            structure.globalHolder = new GameObject(_globalHolderName);
            structure.holders = new List<GameObject>();

            structure.roomHolder = Add(RoomReference.CreateHolderAndRooms(structure.rooms, willCreateRooms && !isOnPreviewMode));

            if (willCreateRooms)
            {
                // only create 2Ds if we will create rooms
                RoomReference.Create2DRooms(structure.roomHolder.transform, structure.rooms);
            }

            structure.wallGhostsHolder = Add("WallGhosts");
            structure.wallHolder = Add(WallReference.CreateWallHolder());
            structure.doorHolder = Add(DoorReference.CreateDoorHolder(structure.doors));
            structure.windowHolder = Add(WindowReference.CreateWindowHolder(structure.windows));
            structure.openingHolder = Add(EmptyOpeningReference.CreateEmptyOpenings(structure.openings));
            structure.roomLabelHolder = Add(RoomLabel.CreateRoomNameHolder());
            structure.floorNameHolder = Add(FloorName.CreateFloorNameHolder());
            structure.widgetHolder = Add(HandleWidget.CreateWidgetHolder());
            structure.measurementHolder = Add("MeasurementHolder");
            structure.alignmentHolder = Add("AlignmentHolder");
            structure.dimensionArrows = Add("DimensionArrows");
            structure.roomLabel3DHolder = Add(RoomLabel.CreateRoomName3DHolder());
            structure.sketchNotesHolder = Add("SketchNotes");

            if (willCreateWalls == true)
            {
                // Walls are drawn only after every holder exists, into the wall holder.
                WallReference.DrawWalls(structure.walls, structure.wallHolder.transform);
            }

            // Built last, once the holders it takes are assigned.
            structure.layers = new Layers2D(structure.globalHolder, structure.roomHolder, structure.roomLabel3DHolder);
        }

        private GameObject Add(string name)
        {
            return Add(new GameObject(name));
        }

        private GameObject Add(GameObject holder)
        {
            targetStructure.holders.Add(holder);
            return holder;
        }
    }
}
