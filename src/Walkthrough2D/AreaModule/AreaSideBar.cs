using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Walkthrough2D.AreaModule
{
    /// <summary>
    /// The list of the area groups beside the area mode's plan; its selected entry is the group
    /// being edited.
    /// </summary>
    public class AreaSideBar
    {
        public const string LAYOUT = "UI/AreaGroupList";
        const float ENTRY_HEIGHT = 50f;

        readonly Dictionary<AreaGroup, GameObject> entries = new Dictionary<AreaGroup, GameObject>();

        public AreaGroup selectedEntry
        {
            get { return MainSystem.areaGroups.selected; }
        }

        public void Select(AreaGroup group)
        {
            RecentUpdatedArea recentUpdated = CameraController.self.areaController.recentUpdated;
            recentUpdated.RequestHideHighlight(MainSystem.areaGroups.selected);
            MainSystem.areaGroups.selected = group;
            recentUpdated.RequestShowHighlight(group);
        }

        /// <summary>
        /// Makes the list under the canvas, an entry for each group; a click on an entry selects
        /// its group.
        /// </summary>
        public GameObject Show(Transform canvas)
        {
            GameObject list = Object.Instantiate(Resources.Load<GameObject>(LAYOUT), canvas);
            list.name = "AreaGroupList";
            Transform template = list.transform.Find("Entry");
            entries.Clear();
            foreach (AreaGroup group in MainSystem.areaGroups.groups)
            {
                GameObject entry = Object.Instantiate(template.gameObject, list.transform);
                entry.name = group.areaName;
                entry.transform.localPosition = template.localPosition - new Vector3(0f, ENTRY_HEIGHT * entries.Count, 0f);
                entry.transform.Find("Name").GetComponent<Text>().text = group.areaName;
                entry.GetComponent<Button>().onClick.AddListener(() => Select(group));
                entry.SetActive(true);
                entries[group] = entry;
            }
            list.SetActive(true);
            Refresh();
            return list;
        }

        /// <summary>
        /// Marks the entry of the selected group and shows each group's total area.
        /// </summary>
        public void Refresh()
        {
            foreach (KeyValuePair<AreaGroup, GameObject> entry in entries)
            {
                entry.Value.transform.Find("Selected").gameObject.SetActive(entry.Key == selectedEntry);
                entry.Value.transform.Find("Total").GetComponent<Text>().text = entry.Key.totalArea.ShowAsUnitSq();
            }
        }
    }
}
