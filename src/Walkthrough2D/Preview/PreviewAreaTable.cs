/*
 * A UI table rebuilt from scratch each time the viewed layer's areas are shown. The old rows are
 * destroyed, then a total row for the layer and one row per area are added. Each row has a title
 * cell and a value cell in square units.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using Walkthrough2D.AreaModule;

namespace Walkthrough2D.Preview
{
    /// <summary>
    /// The table beside the preview of the areas of the layer shown: a row for the layer with
    /// its total, then a row for each area, in the current unit.
    /// </summary>
    public class PreviewAreaTable : MonoBehaviour
    {
        public static PreviewAreaTable Create(RectTransform parent)
        {
            GameObject table = new GameObject("PreviewAreaTable", typeof(RectTransform));
            table.transform.SetParent(parent, false);
            return table.AddComponent<PreviewAreaTable>();
        }

        public void UpdateScale(float scale)
        {
            // Scales evenly in all axes; for example, 0.5 halves the table.
            transform.localScale = Vector3.one * scale;
        }

        public void UpdateViewedData(string layerName, IEnumerable<FilteredArea> areas)
        {
            // The children are copied to an array first because destroying them changes the
            // transform's child list. DestroyImmediate removes them before the new rows are added.
            foreach (Transform row in transform.Cast<Transform>().ToArray())
            {
                DestroyImmediate(row.gameObject);
            }
            // For areas of 12 and 8 the layer row shows 20; with no areas it shows 0 on its own.
            // The sequence is enumerated twice, here and in the loop below.
            AddRow(layerName, areas.Sum(a => a.totalArea));
            foreach (FilteredArea area in areas)
            {
                AddRow(area.sourceArea.areaName, area.totalArea);
            }
        }

        void AddRow(string title, float area)
        {
            GameObject row = new GameObject("Row", typeof(RectTransform));
            row.transform.SetParent(transform, false);
            AddText(row, "TitleText", title);
            AddText(row, "ValueText", area.ShowAsUnitSq());
        }

        static void AddText(GameObject row, string name, string text)
        {
            GameObject cell = new GameObject(name, typeof(RectTransform));
            cell.transform.SetParent(row.transform, false);
            cell.AddComponent<TextMeshProUGUI>().text = text;
        }
    }
}
