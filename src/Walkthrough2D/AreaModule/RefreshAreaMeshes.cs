using System.Collections.Generic;
using System.Linq;

namespace Walkthrough2D.AreaModule
{
    /// <summary>
    /// Takes the area meshes queued after edits: makes each again from what it follows and shows
    /// it in its view; the highlights and the list's totals follow when meshes or groups changed.
    /// </summary>
    public class RefreshAreaMeshes : IUpdateWalkthrough2D
    {
        public void Update(W2DStructure structure)
        {
            AreaModuleStructure area = (AreaModuleStructure)structure;
            RecentUpdatedArea recentUpdated = CameraController.self.areaController.recentUpdated;
            HashSet<AreaMesh> meshes = recentUpdated.PopulateForUpdatesAreaMeshes();
            foreach (AreaMesh mesh in meshes)
            {
                mesh.areaDependency.Rebuild();
                area.elements.UpdateView(mesh);
            }
            if (meshes.Count > 0 || recentUpdated.onShowGroupHighlight.Any() || recentUpdated.onHideGroupHighlight.Any())
            {
                area.elements.Refresh();
                area.sideBar.Refresh();
            }
        }
    }
}
