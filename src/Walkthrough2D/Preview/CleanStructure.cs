namespace Walkthrough2D.Preview
{
    /// <summary>
    /// Starts the preview's structure from empty lists of references, labels and selections.
    /// </summary>
    public class CleanStructure : IGenerateWalkthrough2D
    {
        public void Generate(W2DStructure structure)
        {
            structure.rooms.Clear();
            structure.walls.Clear();
            structure.doors.Clear();
            structure.windows.Clear();
            structure.openings.Clear();
            structure.roomLabels.Clear();
            structure.roomLabels3D.Clear();
            structure.metricLabels.Clear();
            structure.selectables.Clear();
            structure.selectedObjects.Clear();
        }
    }
}
