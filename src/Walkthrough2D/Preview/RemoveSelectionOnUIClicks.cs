namespace Walkthrough2D.Preview
{
    /// <summary>
    /// A click that starts on the interface clears the selection.
    /// </summary>
    public class RemoveSelectionOnUIClicks : IUpdateWalkthrough2D
    {
        public void Update(W2DStructure structure)
        {
            if (structure.input.clickStart && structure.input.wasClickStartOverUI)
                structure.selectedObjects.Clear();
        }
    }
}
