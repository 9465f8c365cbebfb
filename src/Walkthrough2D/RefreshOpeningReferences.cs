/*
 * Each update redraws the 2D reference of every door, window and empty opening whose 3D object is
 * in the structure's modified set, such as the openings of walls moved at a joint.
 */
namespace Walkthrough2D
{
    /// <summary>
    /// Draws again the doors, windows and openings whose 3D objects changed this frame.
    /// </summary>
    public class RefreshOpeningReferences : IUpdateWalkthrough2D
    {
        public void Update(W2DStructure structure)
        {
            foreach (DoorReference door in structure.doors)
            {
                // Matching is by game object. Doors and empty openings are redrawn with the view's
                // camera, and windows without it.
                if (structure.modified3Ds.Contains(door.door.gameObject))
                    CreateDoorRepresentations.UpdateDoorReference(door, structure.camera.unityCamera);
            }
            foreach (WindowReference window in structure.windows)
            {
                if (structure.modified3Ds.Contains(window.window.gameObject))
                    CreateWindowRepresentations.UpdateWindowReference(window);
            }
            foreach (EmptyOpeningReference opening in structure.openings)
            {
                if (structure.modified3Ds.Contains(opening.opening.gameObject))
                    CreateEmptyOpeningRepresentation.UpdateOpeningReference(opening, structure.camera.unityCamera);
            }
        }
    }
}
