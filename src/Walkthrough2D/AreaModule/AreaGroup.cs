using System.Collections.Generic;
using UnityEngine;

namespace Walkthrough2D.AreaModule
{
    /// <summary>
    /// An area being measured (one kind of area from the preferences), the meshes it holds, and
    /// the layers it is shown in with other areas. Where areas of a layer overlap, the one of
    /// lower order ranks first.
    /// </summary>
    public class AreaGroup : AreaGroupStrategy
    {
        public string areaName;
        public AreaType areaType;
        public int order;
        public List<LayerPref> layers = new List<LayerPref>();
        readonly List<AreaMesh> meshes = new List<AreaMesh>();

        public AreaGroup(AreaType areaType)
        {
            this.areaType = areaType;
            areaName = areaType.areaName;
            order = areaType.conflictIndex;
        }

        Material material;

        /// <summary>
        /// The highlight material in the area's fill colour.
        /// </summary>
        public Material GetMaterial()
        {
            if (material == null)
                material = new Material(Resources.Load<Material>("Materials/RoomHighlight")) { color = areaType.fillColor };
            return material;
        }

        public bool IsContain(AreaMesh mesh)
        {
            return mesh != null && meshes.Contains(mesh);
        }

        /// <summary>
        /// Takes the mesh into the group, explicitly when the user picked the mesh itself.
        /// </summary>
        public void Add(AreaMesh mesh, bool isExplicit)
        {
            if (mesh == null)
                return;
            if (!meshes.Contains(mesh))
            {
                meshes.Add(mesh);
                mesh.memberOf.Add(this);
            }
            if (isExplicit)
                mesh.explicitIn.Add(this);
            allMeshes = meshes.ToArray();
        }

        public void Remove(AreaMesh mesh)
        {
            if (mesh == null || !meshes.Remove(mesh))
                return;
            mesh.memberOf.Remove(this);
            mesh.explicitIn.Remove(this);
            allMeshes = meshes.ToArray();
        }

        /// <summary>
        /// The other groups that share a layer with this one.
        /// </summary>
        public IEnumerable<AreaGroup> GetOtherAreaFromLayer()
        {
            List<AreaGroup> others = new List<AreaGroup>();
            foreach (AreaGroup group in MainSystem.areaGroups.groups)
            {
                if (group != this && !others.Contains(group) && layers.Exists(l => group.layers.Contains(l)))
                    others.Add(group);
            }
            return others;
        }

        public bool IsPriorityThan(AreaGroup other)
        {
            return order < other.order;
        }
    }
}
