namespace Walkthrough2D
{
    /// <summary>
    /// A step that builds part of a 2D view when the view is shown.
    /// </summary>
    public interface IGenerateWalkthrough2D
    {
        void Generate(W2DStructure structure);
    }
}
