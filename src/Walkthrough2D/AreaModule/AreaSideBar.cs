namespace Walkthrough2D.AreaModule
{
    /// <summary>
    /// The list of the area groups beside the area mode's plan; its selected entry is the group
    /// being edited.
    /// </summary>
    public class AreaSideBar
    {
        public AreaGroup selectedEntry
        {
            get { return MainSystem.areaGroups.selected; }
        }

        public void Select(AreaGroup group)
        {
            MainSystem.areaGroups.selected = group;
        }
    }
}
