namespace Walkthrough2D
{
    /// <summary>
    /// Draws the plan view of each object placed on the storey, stairs aside, which the view picks
    /// by their own.
    /// </summary>
    public class CreateObjectReferences : IGenerateWalkthrough2D
    {
        public void Generate(W2DStructure structure)
        {
            structure.object2D.Clear();
            foreach (PlacedObject placed in structure.target.GetComponentsInChildren<PlacedObject>())
            {
                if (placed.GetComponentInChildren<Stairs>() == null)
                    ObjectReference.Create(placed, structure);
            }
        }
    }
}
