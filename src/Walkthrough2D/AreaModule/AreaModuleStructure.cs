namespace Walkthrough2D.AreaModule
{
    /// <summary>
    /// What the area mode's 2D view holds.
    /// </summary>
    public class AreaModuleStructure : W2DStructure
    {
    }
}
