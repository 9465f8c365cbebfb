using TMPro;
using UnityEngine;

namespace Walkthrough2D
{
    /// <summary>
    /// The area of a room, written under its name in a 2D view.
    /// </summary>
    public class MetricLabel : BaseComponent
    {
        /// <summary>
        /// Square feet in a square metre.
        /// </summary>
        const float SQUARE_FEET_PER_SQUARE_METRE = 10.7639f;

        public ArchRoom room;
        public bool imperial;
        TextMeshPro text;

        public GameObject labelGO
        {
            get { return gameObject; }
        }

        /// <summary>
        /// The label is shown while its unit is one that measurements are shown in.
        /// </summary>
        public static MetricLabel Create(ArchRoom room, W2DStructure structure, bool imperial)
        {
            MetricLabel label = BaseEntity.Create<MetricLabel>((imperial ? "ImperialLabel_" : "MetricLabel_") + room.roomName);
            label.transform.SetParent(structure.roomLabelHolder.transform, false);
            label.room = room;
            label.imperial = imperial;
            label.Recreate();
            label.gameObject.SetActive(imperial ? CameraController.self.showImperialMeasurement : CameraController.self.showMetricMeasurement);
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
        /// The area of the room's floor, the sum of its parts, in square metres or square feet.
        /// </summary>
        string AreaText()
        {
            float area = room.floorAreaMesh.area + room.ceilingAreamesh.area + room.unusableAreaMesh.area;
            return imperial ? ScalarConversion.ShowAsDecimal(area * SQUARE_FEET_PER_SQUARE_METRE) + " ft²" : ScalarConversion.ShowAsDecimal(area) + " m²";
        }
    }
}
