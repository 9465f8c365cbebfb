namespace Walkthrough2D.Sketch
{
    /// <summary>
    /// A handle or line of the sketch that acts on something else.
    /// </summary>
    public class Widget : BaseComponent
    {
    }
}
