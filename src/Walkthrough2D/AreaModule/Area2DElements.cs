using System.Collections.Generic;
using UnityEngine;

namespace Walkthrough2D.AreaModule
{
    /// <summary>
    /// The area mode's views of the area meshes of a storey's rooms, each with a collider that
    /// the pointer picks, shown in a highlight while the selected group holds its mesh.
    /// </summary>
    public class Area2DElements
    {
        readonly Dictionary<AreaMesh, MeshRenderer> views = new Dictionary<AreaMesh, MeshRenderer>();
        readonly Material highlight = Resources.Load<Material>("Materials/RoomHighlight");
        readonly Dictionary<AreaMesh, MeshCollider> colliders = new Dictionary<AreaMesh, MeshCollider>();

        /// <summary>
        /// Makes the views under the holder and registers their colliders with the structure.
        /// </summary>
        public Area2DElements(AreaModuleStructure structure, Storey storey, Transform holder)
        {
            foreach (ArchRoom room in storey.GetComponentsInChildren<ArchRoom>())
            {
                RoomRelatedObjects related = new RoomRelatedObjects(room);
                related.Populate(true);
                foreach (AreaMesh mesh in related.all)
                {
                    if (views.ContainsKey(mesh) || mesh.mesh.triangles.Length == 0)
                        continue;
                    GameObject view = new GameObject("Area");
                    view.layer = LayerMask.NameToLayer("Sketch");
                    view.transform.SetParent(holder, false);
                    view.AddComponent<MeshFilter>().mesh = mesh.mesh;
                    views[mesh] = view.AddComponent<MeshRenderer>();
                    MeshCollider collider = view.AddComponent<MeshCollider>();
                    collider.sharedMesh = mesh.mesh;
                    colliders[mesh] = collider;
                    structure.raycastableMeshColliders[collider] = mesh;
                    if (mesh.sceneElement != null && mesh.sceneElement.IsOpeningSide)
                        structure.openingSideColliders[collider] = mesh.sceneElement.openingSide;
                }
            }
            Refresh();
        }

        public bool IsMeshHighlighted(AreaMesh mesh)
        {
            MeshRenderer view;
            return mesh != null && views.TryGetValue(mesh, out view) && view.sharedMaterial == highlight;
        }

        /// <summary>
        /// Puts the mesh, picked by itself, into the group or takes it out.
        /// </summary>
        public void OnClickArea(AreaMesh mesh, bool newState, AreaGroup group, bool userAction)
        {
            if (mesh == null)
                return;
            if (newState)
                group.Add(mesh, true);
            else
                group.Remove(mesh);
            CameraController.self.areaController.recentUpdated.RequestShowHighlight(group);
        }

        /// <summary>
        /// Shows the mesh's shape as it is now in its view, where it has one.
        /// </summary>
        public void UpdateView(AreaMesh mesh)
        {
            MeshRenderer view;
            if (!views.TryGetValue(mesh, out view))
                return;
            view.GetComponent<MeshFilter>().mesh = mesh.mesh;
            colliders[mesh].sharedMesh = mesh.mesh;
        }

        /// <summary>
        /// Highlights the views whose meshes the selected group holds.
        /// </summary>
        public void Refresh()
        {
            AreaGroup selected = MainSystem.areaGroups.selected;
            foreach (KeyValuePair<AreaMesh, MeshRenderer> view in views)
            {
                view.Value.sharedMaterial = selected != null && selected.IsContain(view.Key) ? highlight : null;
            }
        }
    }
}
