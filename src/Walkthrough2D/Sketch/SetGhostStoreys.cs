namespace Walkthrough2D.Sketch
{
    /// <summary>
    /// Queues the storey below the sketched one, whose walls show as ghosts.
    /// </summary>
    public class SetGhostStoreys : IGenerateWalkthrough2D
    {
        public void Generate(W2DStructure structure)
        {
            SketchStructure sketch = (SketchStructure)structure;
            for (Storey s = Storey.lowest; s != null; s = s.nextAbove)
            {
                if (s.nextAbove == structure.storey.storey)
                    sketch.ghostStorey.AddStorey(s);
            }
        }
    }
}
