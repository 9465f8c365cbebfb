using UnityEngine;

namespace Walkthrough2D.AreaModule
{
    /// <summary>
    /// Makes the views of the storey's area meshes under a holder of the view.
    /// </summary>
    public class CreateAreaElements : IGenerateWalkthrough2D
    {
        public void Generate(W2DStructure structure)
        {
            GameObject holder = new GameObject("AreaElements");
            structure.holders.Add(holder);
            AreaModuleStructure area = (AreaModuleStructure)structure;
            area.elements = new Area2DElements(area, structure.storey.storey, holder.transform);
        }
    }
}
