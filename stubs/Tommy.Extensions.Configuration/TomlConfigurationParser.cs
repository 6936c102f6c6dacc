// A stand-in for the package Tommy.Extensions.Configuration, which isn't served here,
// with just the members the program calls.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using Microsoft.Extensions.Configuration;
using Tommy;

namespace Tommy.Extensions.Configuration;

// Flattens a TOML document into configuration keys: tables become sections ("A:B"), array items
// are numbered ("A:0", "A:1"), and every value becomes a string.
internal static class TomlConfigurationParser
{
    public static IDictionary<string, string> Parse(Stream stream)
    {
        var data = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        using var reader = new StreamReader(stream, Encoding.UTF8, detectEncodingFromByteOrderMarks: true);
        var root = TOML.Parse(reader);
        foreach (var key in root.Keys) Visit(data, key, root[key]);
        return data;
    }

    private static void Visit(IDictionary<string, string> data, string path, TomlNode node)
    {
        switch (node)
        {
            case TomlTable table:
                foreach (var key in table.Keys) Visit(data, ConfigurationPath.Combine(path, key), table[key]);
                break;
            case TomlArray array:
                for (var i = 0; i < array.ChildrenCount; i++)
                    Visit(data, ConfigurationPath.Combine(path, i.ToString(CultureInfo.InvariantCulture)), array[i]);
                break;
            default:
                data[path] = ToText(node);
                break;
        }
    }

    private static string ToText(TomlNode node) => node switch
    {
        TomlString s => s.Value,
        TomlInteger i => i.Value.ToString(CultureInfo.InvariantCulture),
        TomlFloat f => f.Value.ToString("R", CultureInfo.InvariantCulture),
        TomlBoolean b => b.Value ? "true" : "false",
        TomlDateTimeOffset d => d.Value.ToString("O", CultureInfo.InvariantCulture),
        TomlDateTimeLocal d => d.Style switch
        {
            TomlDateTimeLocal.DateTimeStyle.Date => d.Value.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture),
            TomlDateTimeLocal.DateTimeStyle.Time => d.Value.ToString("HH:mm:ss.FFFFFFF", CultureInfo.InvariantCulture),
            _ => d.Value.ToString("yyyy-MM-ddTHH:mm:ss.FFFFFFF", CultureInfo.InvariantCulture),
        },
        _ => node.ToString(),
    };
}
