using System.Linq;
using System.Text.RegularExpressions;

namespace DrabeVex
{
    /// <summary>
    /// String checks and clean-ups used across the program.
    /// </summary>
    public static partial class Extensions
    {
        public static bool IsNullOrWhiteSpace(this string value) => string.IsNullOrWhiteSpace(value);

        public static bool IsNotNullAndWhiteSpace(this string value) => !string.IsNullOrWhiteSpace(value);

        /// <summary>
        /// Takes every white-space character out, inside the text too: "zhang san " gives "zhangsan".
        /// </summary>
        public static string FilterTrim(this string value) => value == null ? null : Regex.Replace(value, @"\s+", string.Empty);

        /// <summary>
        /// True for a non-empty text of decimal digits only, such as an HTTP status code.
        /// </summary>
        public static bool IsNumber(this string value) => !string.IsNullOrEmpty(value) && value.All(char.IsAsciiDigit);
    }
}
