using UnityEngine;

namespace Walkthrough2D
{
    /// <summary>
    /// Moves everything that the view made onto one layer, the one that its camera draws.
    /// </summary>
    public class SetAllLayers : IGenerateWalkthrough2D
    {
        readonly string layerName;

        public SetAllLayers(string layerName)
        {
            this.layerName = layerName;
        }

        public void Generate(W2DStructure structure)
        {
            structure.assignedLayer = LayerMask.NameToLayer(layerName);
            foreach (Transform child in structure.globalHolder.GetComponentsInChildren<Transform>(true))
            {
                child.gameObject.layer = structure.assignedLayer;
            }
        }
    }
}
