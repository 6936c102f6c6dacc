// A stand-in for the package Wangkanai.Detection, which isn't served here,
// with just the members the program calls.
namespace Wangkanai.Extensions;

public static class StringExtensions
{
    public static bool IsNotNullOrWhiteSpace(this string value) => !string.IsNullOrWhiteSpace(value);
}
