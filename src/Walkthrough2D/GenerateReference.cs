using UnityEngine;

namespace Walkthrough2D
{
    /// <summary>
    /// Refers the view to its storey: the storey's walls and their doors, windows and openings,
    /// and the bounds of its 3D objects.
    /// </summary>
    public class GenerateReference : IGenerateWalkthrough2D
    {
        public void Generate(W2DStructure structure)
        {
            Storey storey = structure.target.GetComponent<Storey>();
            structure.storey = new StoreyReference(storey);
            structure.storey3DBounds = storey.gameObject.GetMeshBounds();
            for (Wall wall = storey.firstWall; wall != null; wall = wall.nextWall)
            {
                structure.walls.Add(WallReference.Create(wall));
                foreach (Opening opening in wall.openings)
                {
                    if (opening.door != null)
                        structure.doors.Add(DoorReference.Create(opening.door, structure));
                    else if (opening.window != null)
                        structure.windows.Add(WindowReference.Create(opening.window, null, null));
                    else
                        structure.openings.Add(EmptyOpeningReference.Create(opening, structure));
                }
            }
        }
    }
}
