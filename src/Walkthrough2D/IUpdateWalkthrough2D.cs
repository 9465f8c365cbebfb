namespace Walkthrough2D
{
    /// <summary>
    /// A step that runs once a frame while a 2D view is shown.
    /// </summary>
    public interface IUpdateWalkthrough2D
    {
        void Update(W2DStructure structure);
    }
}
