/*
 * Builds one clickable quad under the structure's global holder for each valid logo or watermark
 * in the user's preferences. Each quad gets an ImageReference that places it on the preview
 * camera's view by a ratio position, angle and scale. These are kept in a shared dictionary keyed
 * by file name. Each quad also gets a selectable with the room highlight material, so it can be
 * picked and changed.
 */
using UnityEngine;
using Walkthrough2D.Sketch;

namespace Walkthrough2D.Preview
{
    /// <summary>
    /// Places the preferences' logos in the top left corner of the preview and their watermarks
    /// in its middle, or where the user last put them; a click selects one to move, turn or
    /// scale it.
    /// </summary>
    public class CreateLogosAndWatermark : IGenerateWalkthrough2D
    {
        /// <summary>
        /// Placements are ratios of the view, not world positions: logos go at 0.1 across and 0.9
        /// up, and watermarks at the centre.
        /// </summary>
        static readonly Vector2 LOGO_PLACE = new Vector2(0.1f, 0.9f);
        static readonly Vector2 WATERMARK_PLACE = new Vector2(0.5f, 0.5f);
        /// <summary>
        /// A unit square lying flat in the XZ plane around the origin; the triangles 0,1,2 and
        /// 2,3,0 cover it.
        /// </summary>
        static readonly Vector3[] QUAD = { new Vector3(-0.5f, 0f, -0.5f), new Vector3(-0.5f, 0f, 0.5f), new Vector3(0.5f, 0f, 0.5f), new Vector3(0.5f, 0f, -0.5f) };

        public void Generate(W2DStructure structure)
        {
            PreviewStructure preview = structure as PreviewStructure;
            if (MainSystem.userPrefs.logos == null)
                return;
            foreach (LogosAndWatermark logo in MainSystem.userPrefs.logos)
            {
                if (!logo.IsValidData())
                    continue;
                BaseEntity entity = BaseEntity.Create();
                entity.name = logo.fileName;
                entity.transform.SetParent(structure.globalHolder.transform, false);
                entity.gameObject.AddComponent<MeshFilter>().mesh = new Mesh { vertices = QUAD, triangles = new[] { 0, 1, 2, 2, 3, 0 } };
                entity.gameObject.AddComponent<MeshRenderer>();
                // The thin box matches the quad, so clicks on the image hit it.
                entity.gameObject.AddComponent<BoxCollider>().size = new Vector3(1f, 0.01f, 1f);
                ImageReference image = entity.gameObject.AddComponent<ImageReference>();
                image.image = logo.imageFile;
                image.previewCamera = structure.camera.unityCamera;
                TransformMeta place;
                // A saved placement wins, so an image moved earlier keeps its place. Only a new
                // file name gets the default, which is stored for next time.
                if (!MainSystem.shared.imageReference.TryGetValue(entity.name, out place))
                {
                    // Only the exact type string Watermark gets the centre; every other type goes
                    // top left.
                    place = new TransformMeta { ratioPosition = logo.type == "Watermark" ? WATERMARK_PLACE : LOGO_PLACE };
                    MainSystem.shared.imageReference[entity.name] = place;
                }
                image.ratioPos = place.ratioPosition;
                image.angle = place.angle;
                image.scale = place.scale;
                image.UpdatePosition();
                entity.AddSelectable(new SelectImage(preview, image));
                entity.GetSelectable().highlight = new Selectable.Highlight(entity.GetComponent<MeshRenderer>(), structure.roomhighlightMaterial);
                preview.selectables.Add(entity.GetSelectable());
                // Entries are keyed by file name. Two logos with the same file share one
                // placement, and the later one replaces the earlier here.
                preview.imgReference[entity.name] = image;
            }
        }
    }
}
