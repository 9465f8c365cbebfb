public static class ScalarConversion
{
    /// <summary>
    /// A value with two decimals.
    /// </summary>
    public static string ShowAsDecimal(float value)
    {
        return value.ToString("F2");
    }
}
