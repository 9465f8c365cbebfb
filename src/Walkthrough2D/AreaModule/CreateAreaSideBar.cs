namespace Walkthrough2D.AreaModule
{
    /// <summary>
    /// Shows the list of the area groups beside the plan, taken down with the view's holders.
    /// </summary>
    public class CreateAreaSideBar : IGenerateWalkthrough2D
    {
        public void Generate(W2DStructure structure)
        {
            AreaModuleStructure area = (AreaModuleStructure)structure;
            structure.holders.Add(area.sideBar.Show(CameraController.self.newCanvas.transform));
        }
    }
}
