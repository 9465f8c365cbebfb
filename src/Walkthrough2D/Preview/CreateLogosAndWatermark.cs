using UnityEngine;

namespace Walkthrough2D.Preview
{
    /// <summary>
    /// Places the preferences' logos in the top left corner of the preview and their watermarks
    /// in its middle.
    /// </summary>
    public class CreateLogosAndWatermark : IGenerateWalkthrough2D
    {
        static readonly Vector2 LOGO_PLACE = new Vector2(0.1f, 0.9f);
        static readonly Vector2 WATERMARK_PLACE = new Vector2(0.5f, 0.5f);

        public void Generate(W2DStructure structure)
        {
            PreviewStructure preview = structure as PreviewStructure;
            if (MainSystem.userPrefs.logos == null)
                return;
            foreach (LogosAndWatermark logo in MainSystem.userPrefs.logos)
            {
                if (!logo.IsValidData())
                    continue;
                GameObject view = new GameObject(logo.fileName);
                view.transform.SetParent(structure.globalHolder.transform, false);
                ImageReference image = view.AddComponent<ImageReference>();
                image.image = logo.imageFile;
                image.previewCamera = structure.camera.unityCamera;
                image.ratioPos = logo.type == "Watermark" ? WATERMARK_PLACE : LOGO_PLACE;
                image.UpdatePosition();
                preview.imgReference[view.name] = image;
            }
        }
    }
}
