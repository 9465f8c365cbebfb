using UnityEngine;

/// <summary>
/// The unit that lengths are shown in, a component of Main.
/// </summary>
public class UnitConversionController : MonoBehaviour
{
    public enum Unit
    {
        Metre,
        Centimetre,
        Millimetre,
        Foot
    }

    static readonly float[] perMetre = { 1f, 100f, 1000f, 1f / 0.3048f };
    static readonly string[] suffixes = { "m", "cm", "mm", "ft" };

    public static UnitConversionController Instance;

    public Unit unit;

    void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// A length in metres, in the current unit.
    /// </summary>
    public float GetConvertedValue(float metres)
    {
        return metres * perMetre[(int)unit];
    }

    public string GetCurrentUnit()
    {
        return suffixes[(int)unit];
    }
}
