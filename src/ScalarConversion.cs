using UnityEngine;
using Walkthrough2D;

public static class ScalarConversion
{
    /// <summary>
    /// How far in the scene a length on the screen, in centimetres, spans under the camera.
    /// </summary>
    public static float CentimeterToUnityDistance(W2DCamera camera, float centimetres)
    {
        return centimetres / 2.54f * Screen.dpi * 2f * camera.orthographicSize / Screen.height;
    }

    /// <summary>
    /// An area in square metres, in the square of the current unit.
    /// </summary>
    public static string ShowAsUnitSq(this float area)
    {
        UnitConversionController units = UnitConversionController.Instance;
        return ShowAsDecimal(units.GetConvertedValue(units.GetConvertedValue(area))) + " " + units.GetCurrentUnit() + "²";
    }

    /// <summary>
    /// A value with two decimals.
    /// </summary>
    public static string ShowAsDecimal(float value)
    {
        return value.ToString("F2");
    }
}
