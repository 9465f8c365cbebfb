using System.Collections.Generic;
using UnityEngine;

namespace Walkthrough2D.AreaModule
{
    /// <summary>
    /// The areas of the building: a group for each kind of area in the preferences, in the
    /// layers that name it; the group being edited; and the floating floor areas of bay windows,
    /// each kept with its opening.
    /// </summary>
    public class AreaGroupController
    {
        readonly Dictionary<Opening, GameObject> floatBays = new Dictionary<Opening, GameObject>();

        public List<AreaGroup> groups = new List<AreaGroup>();
        public LayerPref[] layers = new LayerPref[0];
        public AreaGroup selected;
        /// <summary>
        /// The layer whose areas the preview shows; the first layer unless another is chosen.
        /// </summary>
        public string previewLayerName;

        public void SetPreferences(AreaTypePrefs[] areaTypePrefs, LayerPref[] layerPrefs)
        {
            groups.Clear();
            selected = null;
            layers = layerPrefs;
            previewLayerName = layerPrefs.Length > 0 ? layerPrefs[0].layerName : null;
            foreach (AreaTypePrefs prefs in areaTypePrefs)
            {
                AreaGroup group = new AreaGroup(prefs.model);
                foreach (LayerPref layer in layerPrefs)
                {
                    if (layer.areaNames.Contains(group.areaName))
                        group.layers.Add(layer);
                }
                groups.Add(group);
            }
        }

        public bool HasFloatBay(Opening opening)
        {
            return floatBays.ContainsKey(opening);
        }

        /// <summary>
        /// Destroys the opening's floating floor area.
        /// </summary>
        public void RemoveFloatBay(Opening opening)
        {
            Object.Destroy(floatBays[opening]);
            floatBays.Remove(opening);
        }
    }
}
