namespace Walkthrough2D.AreaModule
{
    /// <summary>
    /// The area mode: the plan of the current storey where clicks put rooms, wall sides and
    /// opening sides into the area group being edited.
    /// </summary>
    public class AreaController : W2DController<AreaModuleStructure>
    {
        /// <summary>
        /// The area meshes to refresh after edits; its per-frame requests end with each frame.
        /// </summary>
        public readonly RecentUpdatedArea recentUpdated = new RecentUpdatedArea();

        void LateUpdate()
        {
            recentUpdated.OnLateUpdate();
        }

        protected override IGenerateWalkthrough2D[] OnAdditionalGenerators()
        {
            return new IGenerateWalkthrough2D[]{
                new GenerateReference(),
                new CreateHolders("Area-Holder"),
                new CreateCamera("Area-Camera", new string[]{"Sketch"}),
                new SetupAreaCamera(),
                new CreateAreaElements(),
                new CreateAreaSideBar(),
            };
        }

        protected override IUpdateWalkthrough2D[] OnAdditionalRunners()
        {
            return new IUpdateWalkthrough2D[]{
                new SetInputState(),
                new CloseOpenedToolbarMenu(),
                new FindNearestSelection(),
                new RefreshAreaMeshes(),
            };
        }
    }
}
