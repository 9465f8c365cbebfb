using System.Collections.Generic;
using System.Linq;

namespace Walkthrough2D.AreaModule
{
    /// <summary>
    /// An area group cut down to its meshes on some storeys.
    /// </summary>
    public sealed class FilteredArea : AreaGroupStrategy
    {
        public AreaGroup sourceArea { get; private set; }

        public FilteredArea(AreaGroup source, HashSet<Storey> storeys)
        {
            sourceArea = source;
            allMeshes = source.allMeshes.Where(m => storeys.Contains(m.areaDependency.GetStorey())).ToArray();
        }

        /// <summary>
        /// The meshes taken together, each once.
        /// </summary>
        public FilteredArea(IEnumerable<AreaMesh> meshes)
        {
            allMeshes = meshes.Distinct().ToArray();
        }

        /// <summary>
        /// The total in square metres, to be shown in any unit.
        /// </summary>
        public ConvertibleValue convertibleTotal
        {
            get { return new ConvertibleValue { metricValue = totalArea }; }
        }
    }

    public struct ConvertibleValue
    {
        public float metricValue;
    }
}
