namespace Walkthrough2D
{
    /// <summary>
    /// The plan view of a placed object of the building, such as stairs.
    /// </summary>
    public class ObjectReference : BaseComponent
    {
        public ProceduralView view;
    }
}
