using System;
using System.Linq;
using System.Text.RegularExpressions;
using DrabeVex.Services;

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
        /// The text itself, or the default when it is null or blank.
        /// </summary>
        public static string WithDefault(this string value, string defaultValue) => string.IsNullOrWhiteSpace(value) ? defaultValue : value;

        /// <summary>
        /// Ends the text with the suffix, unless it already ends with it: "ok" gives "ok;".
        /// </summary>
        public static string AppendIfNotExists(this string value, string suffix) => value.EndsWith(suffix) ? value : value + suffix;

        public static bool RegexIsMatch(this string value, string pattern) => value != null && Regex.IsMatch(value, pattern);

        public static string[] SplitByRegex(this string value, string pattern) => value == null ? Array.Empty<string>() : Regex.Split(value, pattern);

        /// <summary>
        /// 账号、编码: lower-case letters, digits, '-' and '_' only.
        /// </summary>
        public static bool IsValidNo(this string value) => value != null && Regex.IsMatch(value, "^[a-z0-9_-]+$");

        /// <summary>
        /// 手机号: 11 digits starting with 1.
        /// </summary>
        public static bool IsPhoneNumber(this string value) => value != null && Regex.IsMatch(value, @"^1\d{10}$");

        /// <summary>
        /// 固定电话: 7 or 8 digits, with an area code of 3 or 4 digits before them if given, such as 010-12345678.
        /// </summary>
        public static bool IsTel(this string value) => value != null && Regex.IsMatch(value, @"^(0\d{2,3}-?)?\d{7,8}$");

        /// <summary>
        /// 身份证号: 18 characters (the last one a digit or X), or the old 15 digits.
        /// </summary>
        public static bool IsIdNumber(this string value) => value != null && Regex.IsMatch(value, @"^(\d{17}[\dXx]|\d{15})$");

        public static bool IsEmail(this string value) => value != null && Regex.IsMatch(value, @"^[^@\s]+@[^@\s]+\.[^@\s]+$");

        /// <summary>
        /// SHA-256 of the text's UTF-8 bytes, as lower-case hex.
        /// </summary>
        public static string ComputeSHA256Hash(this string value) => HashEncrypt.SHA256Encrypt(value);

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
