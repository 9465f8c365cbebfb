namespace Walkthrough2D
{
    /// <summary>
    /// Something measured in a 2D view, whose dimension labels are made, kept up and taken away.
    /// </summary>
    public interface WalkthroughMeasurable
    {
        void Create();

        void Destroy();

        void Refresh();
    }
}
