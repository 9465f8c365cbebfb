namespace Walkthrough2D.Preview
{
    /// <summary>
    /// A click on the preview, not on the interface, closes the toolbar menu left open.
    /// </summary>
    public class CloseOpenedToolbarMenu : IUpdateWalkthrough2D
    {
        /// <summary>
        /// The toolbar's menu that is open, if any.
        /// </summary>
        public static UnityEngine.GameObject openedMenu;

        public void Update(W2DStructure structure)
        {
            if (!structure.input.clickStart || structure.input.wasClickStartOverUI || openedMenu == null)
                return;
            openedMenu.SetActive(false);
            openedMenu = null;
        }
    }
}
