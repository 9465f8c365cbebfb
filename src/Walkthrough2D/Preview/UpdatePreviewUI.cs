namespace Walkthrough2D.Preview
{
    /// <summary>
    /// Each frame, the camera's eased refits go on.
    /// </summary>
    public class UpdatePreviewUI : IUpdateWalkthrough2D
    {
        public void Update(W2DStructure structure)
        {
            SetupPreviewLayout.UpdateTransitions();
        }
    }
}
