/// <summary>
/// Byte helpers for the base64 codec.
/// </summary>
public static class ScribeByteUtil
{
    /// <summary>
    /// Unsigned right shift: zeros come in from the left, so a negative number turns positive.
    /// </summary>
    public static int URShift(int number, int bits)
    {
        return (int)((uint)number >> bits);
    }
}
