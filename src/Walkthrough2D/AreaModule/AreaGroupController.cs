using System.Collections.Generic;
using UnityEngine;

namespace Walkthrough2D.AreaModule
{
    /// <summary>
    /// The areas of the building: the kinds of area and the layers from the preferences, and the
    /// floating floor areas of bay windows, each kept with its opening.
    /// </summary>
    public class AreaGroupController
    {
        readonly Dictionary<Opening, GameObject> floatBays = new Dictionary<Opening, GameObject>();

        public List<AreaType> areaTypes = new List<AreaType>();
        public LayerPref[] layers = new LayerPref[0];

        public void SetPreferences(AreaTypePrefs[] areaTypePrefs, LayerPref[] layerPrefs)
        {
            areaTypes.Clear();
            foreach (AreaTypePrefs prefs in areaTypePrefs)
                areaTypes.Add(prefs.model);
            layers = layerPrefs;
        }

        public void AddFloatBay(Opening opening, GameObject bay)
        {
            floatBays[opening] = bay;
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
