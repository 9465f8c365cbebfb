using UnityEngine;
using Walkthrough2D.AreaModule;

namespace Walkthrough2D.Preview
{
    /// <summary>
    /// Makes the plan of every storey under the preview's global holder, each with its own
    /// structure: walls, rooms, their labels and the symbols of the doors, windows and openings.
    /// The plans' meshes get colliders, which the layout measures and the pointer picks.
    /// </summary>
    public class GenerateMultipleStoreys : IGenerateWalkthrough2D
    {
        public void Generate(W2DStructure structure)
        {
            PreviewStructure preview = structure as PreviewStructure;
            for (Storey storey = Storey.lowest; storey != null; storey = storey.nextAbove)
            {
                W2DStructure storeyStructure = new W2DStructure
                {
                    controller = preview.controller,
                    camera = preview.camera,
                    initialCam = preview.initialCam,
                    target = storey.transform,
                    isActive = true
                };
                // The rooms of this storey: in the preview, the holders make none themselves.
                foreach (ArchRoom room in storey.GetComponentsInChildren<ArchRoom>())
                {
                    if (RoomReference.IsValidFloor(room.gameObject))
                        storeyStructure.rooms.Add(RoomReference.Create(room.floorObj.GetComponent<MeshRenderer>()));
                }
                foreach (IGenerateWalkthrough2D step in new IGenerateWalkthrough2D[] {
                    new GenerateReference(),
                    new CreateHolders("Storey-" + storey.name),
                    new SetupGlobalHolderChildren(),
                    new CreateRoomLabels(),
                    new CreateDoorRepresentations(),
                    new CreateWindowRepresentations(),
                    new CreateEmptyOpeningRepresentation(),
                })
                {
                    step.Generate(storeyStructure);
                }
                storeyStructure.storey.view2D = storeyStructure.globalHolder;
                storeyStructure.globalHolder.transform.SetParent(preview.globalHolder.transform, false);
                foreach (MeshFilter view in storeyStructure.globalHolder.GetComponentsInChildren<MeshFilter>(true))
                {
                    view.gameObject.AddComponent<MeshCollider>().sharedMesh = view.mesh;
                }
                // A room's name is picked to edit it.
                foreach (RoomLabel label in storeyStructure.roomLabels)
                {
                    label.gameObject.AddComponent<BoxCollider>().size = new Vector3(2f, 1f, 0.1f);
                    label.entity.AddSelectable(new Sketch.SelectRoomLabel());
                    storeyStructure.selectables.Add(label.GetSelectable());
                }
                preview.storeyStructures.Add(storeyStructure);
                preview.storeyStructureMap[storey] = storeyStructure;
            }
            preview.storeyCount = preview.storeyStructures.Count;
            preview.areasInStoreys = AreasInStoreys.FindFrom(preview.storeyStructures);
        }
    }
}
