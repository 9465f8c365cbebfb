using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace Walkthrough2D
{
    /// <summary>
    /// The area of a room, written under its name in a 2D view.
    /// </summary>
    public class MetricLabel : BaseComponent
    {
        public ArchRoom room;
        TextMeshPro text;

        public static MetricLabel Create(ArchRoom room, W2DStructure structure)
        {
            BaseEntity entity = BaseEntity.Create();
            entity.name = "MetricLabel_" + room.roomName;
            entity.transform.SetParent(structure.roomLabelHolder.transform, false);
            MetricLabel label = entity.AddComponent<MetricLabel>();
            label.room = room;
            label.Recreate();
            return label;
        }

        /// <summary>
        /// Whether the room's area is no longer what the label shows.
        /// </summary>
        public bool IsChanged()
        {
            return text.text != AreaText();
        }

        /// <summary>
        /// Writes the room's area anew, under the centre of its floor.
        /// </summary>
        public void Recreate()
        {
            if (text != null)
                Destroy(text.gameObject);
            GameObject label = new GameObject("Area");
            label.transform.SetParent(transform, false);
            text = label.AddComponent<TextMeshPro>();
            text.text = AreaText();
            label.transform.position = room.floorObj.GetMeshBounds().center + new Vector3(0f, 0f, -0.5f);
            label.transform.rotation = Quaternion.Euler(90f, 0f, 0f);
        }

        /// <summary>
        /// The area inside the room's outline in square metres.
        /// </summary>
        string AreaText()
        {
            List<Vector3> outline = room.outline;
            float area = 0f;
            for (int i = 0; i < outline.Count; i++)
            {
                Vector3 a = outline[i], b = outline[Utils.IncMod(i, outline.Count)];
                area += a.x * b.z - b.x * a.z;
            }
            return ScalarConversion.ShowAsDecimal(Mathf.Abs(area) / 2f) + " m²";
        }
    }
}
