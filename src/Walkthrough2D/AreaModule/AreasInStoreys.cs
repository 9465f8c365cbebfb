using System.Collections.Generic;
using System.Linq;

namespace Walkthrough2D.AreaModule
{
    /// <summary>
    /// The area layers of the preferences as shown on some storeys: for each layer its areas cut
    /// down to the meshes on those storeys, and their totals.
    /// </summary>
    public sealed class AreasInStoreys
    {
        public static readonly FilteredArea[] EMPTY = new FilteredArea[0];

        /// <summary>
        /// A layer as shown: its name, its areas and the sum of their areas.
        /// </summary>
        public sealed class ShowableLayer
        {
            public string shownName;
            public FilteredArea[] areas;
            public float totalArea;
        }

        /// <summary>
        /// The layers, and beside each the meshes of all its areas taken together.
        /// </summary>
        public ShowableLayer[] showableLayers { get; private set; }
        public AreaGroupStrategy[] showableAreas { get; private set; }

        public static AreasInStoreys FindFrom(List<W2DStructure> storeyStructures)
        {
            HashSet<Storey> storeys = new HashSet<Storey>(storeyStructures.Select(s => s.target.GetComponent<Storey>()));
            LayerPref[] layers = MainSystem.areaGroups.layers;
            AreasInStoreys result = new AreasInStoreys
            {
                showableLayers = new ShowableLayer[layers.Length],
                showableAreas = new AreaGroupStrategy[layers.Length]
            };
            for (int i = 0; i < layers.Length; i++)
            {
                FilteredArea[] areas = MainSystem.areaGroups.groups
                    .Where(g => g.layers.Contains(layers[i]))
                    .Select(g => new FilteredArea(g, storeys))
                    .Where(a => a.allMeshes.Length > 0)
                    .ToArray();
                result.showableLayers[i] = new ShowableLayer { shownName = layers[i].layerName, areas = areas, totalArea = areas.Sum(a => a.totalArea) };
                result.showableAreas[i] = new FilteredArea(areas.SelectMany(a => a.allMeshes));
            }
            return result;
        }

        /// <summary>
        /// The areas of the named layer; EMPTY when no layer of that name has any.
        /// </summary>
        public FilteredArea[] GetAreasToShow(string layerName)
        {
            foreach (ShowableLayer layer in showableLayers)
            {
                if (layer.shownName == layerName && layer.areas.Length > 0)
                    return layer.areas;
            }
            return EMPTY;
        }
    }
}
