namespace Walkthrough2D.Preview
{
    /// <summary>
    /// Switches the preview between its 2D and 3D views when asked, with the room labels of the
    /// view shown and the camera eased to the new framing.
    /// </summary>
    public class ChangeViewMode : IGenerateWalkthrough2D, IUpdateWalkthrough2D
    {
        public void Generate(W2DStructure structure)
        {
            PreviewStructure preview = structure as PreviewStructure;
            preview.SetPreviewToggle(preview.isOn2DViewMode);
        }

        public void Update(W2DStructure structure)
        {
            PreviewStructure preview = structure as PreviewStructure;
            if (!preview.startModeSwitch)
                return;
            preview.startModeSwitch = false;
            preview.isOn2DViewMode = !preview.isOn2DViewMode;
            MainSystem.shared.is2DPreview = preview.isOn2DViewMode;
            SetupPreviewLayout.wantTransition = true;
            preview.SetPreviewToggle(preview.isOn2DViewMode);
        }
    }
}
