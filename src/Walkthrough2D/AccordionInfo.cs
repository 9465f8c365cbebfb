namespace Walkthrough2D
{
    /// <summary>
    /// What the selection menu offers for a selected object.
    /// </summary>
    public class AccordionInfo
    {
    }
}
