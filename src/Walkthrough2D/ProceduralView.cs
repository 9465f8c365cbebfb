namespace Walkthrough2D
{
    /// <summary>
    /// A view made from the building, and the condition under which it must be made again.
    /// </summary>
    public class ProceduralView : BaseComponent
    {
        public StateChecker needsModifyUpdate;

        public void SetNeedsModifyChecker(StateChecker checker)
        {
            needsModifyUpdate = checker;
        }
    }
}
