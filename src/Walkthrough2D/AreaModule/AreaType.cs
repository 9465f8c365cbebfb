using UnityEngine;

namespace Walkthrough2D.AreaModule
{
    /// <summary>
    /// A kind of area from the preferences: its name, how it is measured, which area wins where
    /// two overlap, and how it is shown.
    /// </summary>
    public class AreaType
    {
        public string areaName;
        public int conflictIndex;
        public MeasurementType measurementType;
        public Color fillColor = Color.white;
        public string fillShading;
        public Color lineColor = Color.black;

        public void SetFill(Color colour, string shading)
        {
            fillColor = colour;
            fillShading = shading;
        }

        public void SetLineColor(Color colour)
        {
            lineColor = colour;
        }
    }
}
