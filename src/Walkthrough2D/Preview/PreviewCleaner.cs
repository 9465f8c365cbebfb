using UnityEngine;

namespace Walkthrough2D.Preview
{
    /// <summary>
    /// Takes down what a preview made beyond its own structure: the plans of the storeys, the
    /// area table and the images.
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
