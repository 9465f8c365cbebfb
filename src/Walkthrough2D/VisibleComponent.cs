using UnityEngine;

namespace Walkthrough2D
{
    /// <summary>
    /// The renderer that shows an entity.
    /// </summary>
    public class VisibleComponent : BaseComponent
    {
        public MeshRenderer meshRenderer;

        public void SetVisible(MeshRenderer renderer)
        {
            meshRenderer = renderer;
        }
    }
}
