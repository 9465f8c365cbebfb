namespace Walkthrough2D.Sketch
{
    /// <summary>
    /// What a handle does to the object it acts on.
    /// </summary>
    public enum WidgetType
    {
        Rotate,
        Move,
        Resize,
        JointHandle
    }
}
