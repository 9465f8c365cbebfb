using UnityEngine;

namespace Walkthrough2D.Preview
{
    /// <summary>
    /// Takes down what a preview made beyond its own structure: the plans of the storeys, the
    /// references of the current storey, the area table and the images.
    /// </summary>
    public class PreviewCleaner : IGenerateWalkthrough2D, ICleanWalkthrough2D
    {
        public void Generate(W2DStructure structure)
        {
            Clean(structure);
        }

        public void Clean(W2DStructure structure)
        {
            PreviewStructure preview = structure as PreviewStructure;
            foreach (W2DStructure storey in preview.storeyStructures)
            {
                storey.layers.highlightedAreas.Clear();
                // The storeys share the preview's camera, which the preview takes down itself.
                storey.camera = storey.initialCam = null;
                storey.Clear();
            }
            // The preview's own references of the current storey are drawn in no holder.
            preview.walls.ForEach(reference => Object.Destroy(reference.gameObject));
            preview.doors.ForEach(reference => Object.Destroy(reference.gameObject));
            preview.windows.ForEach(reference => Object.Destroy(reference.gameObject));
            preview.openings.ForEach(reference => Object.Destroy(reference.gameObject));
            preview.storeyStructures.Clear();
            preview.storeyStructureMap.Clear();
            foreach (ImageReference image in preview.imgReference.Values)
            {
                Object.Destroy(image.gameObject);
            }
            preview.imgReference.Clear();
            if (preview.areaTable != null)
                preview.areaTable.gameObject.SetActive(false);
        }
    }
}
