namespace Walkthrough2D.Preview
{
    /// <summary>
    /// When a click starts, adds what can be selected on every storey's plan to what the preview
    /// picks.
    /// </summary>
    public class GetInputSelectableReferences : IUpdateWalkthrough2D
    {
        public void Update(W2DStructure structure)
        {
            if (!structure.input.clickStart)
                return;
            PreviewStructure preview = structure as PreviewStructure;
            foreach (W2DStructure storey in preview.storeyStructures)
            {
                foreach (Selectable selectable in storey.selectables)
                {
                    if (selectable.select != null && !preview.selectables.Contains(selectable))
                        preview.selectables.Add(selectable);
                }
            }
        }
    }
}
