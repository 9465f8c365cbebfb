namespace Walkthrough2D
{
    /// <summary>
    /// A click on the view, not on the interface, closes the toolbar's menu left open.
    /// </summary>
    public class CloseOpenedToolbarMenu : IUpdateWalkthrough2D
    {
        public void Update(W2DStructure structure)
        {
            if (!structure.input.clickStart || structure.input.wasClickStartOverUI || Toolbar.self == null)
                return;
            Toolbar.self.CloseAllMenus();
        }
    }
}
