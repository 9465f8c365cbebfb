namespace Walkthrough2D.Preview
{
    /// <summary>
    /// When a click starts, gathers what can be picked on every storey's plan.
    /// </summary>
    public class GetInputSelectableReferences : IUpdateWalkthrough2D
    {
        public void Update(W2DStructure structure)
        {
            if (!structure.input.clickStart)
                return;
            PreviewStructure preview = structure as PreviewStructure;
            preview.selectables.Clear();
            foreach (W2DStructure storey in preview.storeyStructures)
            {
                preview.selectables.AddRange(storey.selectables);
            }
        }
    }
}
