using System.Collections.Generic;
using UnityEngine;

namespace Walkthrough2D.AreaModule
{
    /// <summary>
    /// What the area mode's 2D view holds: the side bar, the views of the area meshes and the
    /// colliders that pick them.
    /// </summary>
    public class AreaModuleStructure : W2DStructure
    {
        public bool isTransitioning;
        public AreaSideBar sideBar = new AreaSideBar();
        public Area2DElements elements;
        public Dictionary<Collider, AreaMesh> raycastableMeshColliders = new Dictionary<Collider, AreaMesh>();
        public Dictionary<Collider, OpeningSide> openingSideColliders = new Dictionary<Collider, OpeningSide>();

        public override void Clear()
        {
            raycastableMeshColliders.Clear();
            openingSideColliders.Clear();
            elements = null;
            base.Clear();
        }
    }
}
