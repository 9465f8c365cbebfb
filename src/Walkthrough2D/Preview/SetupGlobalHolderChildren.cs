namespace Walkthrough2D.Preview
{
    /// <summary>
    /// Puts the view's holders under its global holder, so that the view moves and is measured
    /// as one.
    /// </summary>
    public class SetupGlobalHolderChildren : IGenerateWalkthrough2D
    {
        public void Generate(W2DStructure structure)
        {
            foreach (UnityEngine.GameObject holder in structure.holders)
            {
                holder.transform.SetParent(structure.globalHolder.transform, false);
            }
        }
    }
}
