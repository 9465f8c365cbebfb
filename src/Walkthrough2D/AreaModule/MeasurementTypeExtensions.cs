using System;

namespace Walkthrough2D.AreaModule
{
    /// <summary>
    /// Reads the wording of the preferences' measurement types ("Inside", "Exclude unusable", ...),
    /// whatever its case, spaces and underscores.
    /// </summary>
    public static class MeasurementTypeExtensions
    {
        /// <summary>
        /// INSIDE when the text is missing or names no side.
        /// </summary>
        public static SideType GetSideType(this string text)
        {
            return Parse(text, SideType.INSIDE);
        }

        /// <summary>
        /// EXCLUDE when the text is missing or names no inclusion.
        /// </summary>
        public static Inclusion GetIncludeType(this string text)
        {
            return Parse(text, Inclusion.EXCLUDE);
        }

        static T Parse<T>(string text, T missing) where T : struct, Enum
        {
            if (text == null)
                return missing;
            string wanted = text.Replace(" ", "").Replace("_", "");
            foreach (T value in Enum.GetValues(typeof(T)))
            {
                if (string.Equals(value.ToString().Replace("_", ""), wanted, StringComparison.OrdinalIgnoreCase))
                    return value;
            }
            return missing;
        }
    }
}
