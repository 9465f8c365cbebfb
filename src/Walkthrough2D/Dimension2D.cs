/*
 * Creates a TextMeshPro label on the Dimension layer, adds it to its dimension group and fills it
 * from the dimension's data. Refresh can be called again whenever the data or the unit changes.
 */
using TMPro;
using UnityEngine;
using Walkthrough2D.Sketch;

namespace Walkthrough2D
{
    /// <summary>
    /// A dimension label on the screen: the length in the current unit, along the line it
    /// measures.
    /// </summary>
    public class Dimension2D : MonoBehaviour
    {
        public TextMeshProUGUI text;

        public static Dimension2D Create(DimensionMetaData data, DimensionGroup group)
        {
            GameObject go = new GameObject("Dimension2D", typeof(RectTransform));
            go.layer = LayerMask.NameToLayer("Dimension");
            Dimension2D dimension = go.AddComponent<Dimension2D>();
            dimension.text = go.AddComponent<TextMeshProUGUI>();
            group.Add(dimension);
            // Refresh writes to the text component, so it must come after that component is
            // assigned above.
            dimension.Refresh(data);
            return dimension;
        }

        public void Refresh(DimensionMetaData data)
        {
            UnitConversionController units = UnitConversionController.Instance;
            // The length is converted and shown as a decimal followed directly by the unit, with
            // no space between them.
            text.text = ScalarConversion.ShowAsDecimal(units.GetConvertedValue(data.length)) + units.GetCurrentUnit();
            // The x and y of screenCentre become the position, with z at 0, which places the label
            // in screen coordinates.
            transform.position = new Vector3(data.screenCentre.x, data.screenCentre.y, 0f);
            // Turning about z by the line's angle makes the text run along the line.
            transform.rotation = Quaternion.Euler(0f, 0f, data.angle);
        }
    }
}
