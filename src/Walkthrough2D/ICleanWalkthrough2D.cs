namespace Walkthrough2D
{
    /// <summary>
    /// A step that takes down what it made when a 2D view is hidden.
    /// </summary>
    public interface ICleanWalkthrough2D
    {
        void Clean(W2DStructure structure);
    }
}
