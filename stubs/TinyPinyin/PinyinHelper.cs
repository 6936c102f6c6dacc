// Stand-in for the package TinyPinyin, which isn't served here: just GetPinyin, the one member the
// program calls. The readings come from PinyinTable.cs (GB2312's characters, one reading each).

namespace TinyPinyin;

/// <summary>
/// Chinese characters to pinyin, one character at a time.
/// </summary>
public static class PinyinHelper
{
    static readonly Lazy<Dictionary<char, string>> Readings = new(() =>
    {
        var readings = new Dictionary<char, string>();
        foreach (var row in PinyinTable.Rows)
        {
            var space = row.IndexOf(' ');
            var syllable = row[..space].ToUpperInvariant();
            foreach (var c in row[(space + 1)..])
                readings[c] = syllable;
        }
        return readings;
    });

    /// <summary>
    /// Gives each character of the text as its pinyin in upper case without tones (ü as V), or as
    /// itself when the table has no reading for it, with the separator between every two characters:
    /// ("张三", " ") gives "ZHANG SAN". A null text gives an empty string.
    /// </summary>
    public static string GetPinyin(string text, string separator)
    {
        if (string.IsNullOrEmpty(text)) return string.Empty;
        return string.Join(separator, text.EnumerateRunes().Select(r =>
            r.IsBmp && Readings.Value.TryGetValue((char)r.Value, out var pinyin) ? pinyin : r.ToString()));
    }
}
