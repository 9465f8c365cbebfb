namespace Walkthrough2D.Preview
{
    /// <summary>
    /// The preview draws the building's lines at their real widths.
    /// </summary>
    public class SetScaleFactor : IGenerateWalkthrough2D
    {
        public void Generate(W2DStructure structure)
        {
            CameraController.self.w2dScaleFactor = 1f;
        }
    }
}
