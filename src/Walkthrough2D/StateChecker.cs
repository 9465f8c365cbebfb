namespace Walkthrough2D
{
    /// <summary>
    /// A condition that a view checks each frame.
    /// </summary>
    public abstract class StateChecker
    {
        public abstract bool IsTrue();
    }
}
