namespace Walkthrough2D.Preview
{
    /// <summary>
    /// Puts the preview's structure in the preview mode, in the 2D or the 3D view that the
    /// program has chosen; cleaning takes it out again.
    /// </summary>
    public class InitialPreviewSetup : IGenerateWalkthrough2D, ICleanWalkthrough2D
    {
        public void Generate(W2DStructure structure)
        {
            PreviewStructure preview = structure as PreviewStructure;
            preview.isOnPreviewMode = true;
            preview.isOn2DViewMode = MainSystem.shared.is2DPreview;
            preview.selectedLayer = MainSystem.areaGroups.previewLayerName;
        }

        public void Clean(W2DStructure structure)
        {
            (structure as PreviewStructure).isOnPreviewMode = false;
        }
    }
}
