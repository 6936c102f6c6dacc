// Stand-in for NorvoRix.Segmenter, which isn't served here. The segmenter itself is jieba.NET's
// (served, with its dictionaries copied beside the program); this adds just what the program calls
// on top of it: user dictionaries given as text, and the lines of jieba.NET's stop words file.

namespace NorvoRix.Segmenter;

public class JiebaSegmenter : JiebaNet.Segmenter.JiebaSegmenter
{
    /// <summary>
    /// Adds the words of a user dictionary given as text: one word a line, optionally followed by
    /// its frequency and its tag ("张三 10 nr").
    /// </summary>
    public new void LoadUserDict(string text)
    {
        foreach (var line in (text ?? string.Empty).Split('\n'))
        {
            var parts = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0)
            {
                continue;
            }
            var freq = parts.Length > 1 && int.TryParse(parts[1], out var f) ? f : 0;
            AddWord(parts[0], freq, parts.Length > 2 ? parts[2] : null);
        }
    }
}

public enum ConfigFileType
{
    StopWords,
}

public static class ConfigManager
{
    public static IEnumerable<string> GetFileContentByLines(ConfigFileType type) => type switch
    {
        ConfigFileType.StopWords => File.ReadLines(JiebaNet.Segmenter.ConfigManager.StopWordsFile),
        _ => throw new ArgumentOutOfRangeException(nameof(type)),
    };
}
