// A stand-in for the package Tommy.Extensions.Configuration, which isn't served here,
// with just the members the program calls. Tommy parses; the framework's file and stream
// configuration bases do the loading and the reload on change.
using System.IO;
using Microsoft.Extensions.Configuration;

namespace Tommy.Extensions.Configuration;

public static class TomlConfigurationExtensions
{
    // Adds a TOML file. A relative path is read from the builder's file provider (by default the
    // app's base path); reloadOnChange reloads the file when it changes.
    public static IConfigurationBuilder AddTomlFile(this IConfigurationBuilder builder, string path, bool optional = false, bool reloadOnChange = false)
    {
        return builder.Add<TomlConfigurationSource>(source =>
        {
            source.Path = path;
            source.Optional = optional;
            source.ReloadOnChange = reloadOnChange;
            source.ResolveFileProvider();
        });
    }

    // Adds TOML read once from a stream.
    public static IConfigurationBuilder AddTomlStream(this IConfigurationBuilder builder, Stream stream)
    {
        return builder.Add<TomlStreamConfigurationSource>(source => source.Stream = stream);
    }
}

public class TomlConfigurationSource : FileConfigurationSource
{
    public override IConfigurationProvider Build(IConfigurationBuilder builder)
    {
        EnsureDefaults(builder);
        return new TomlConfigurationProvider(this);
    }
}

public class TomlConfigurationProvider : FileConfigurationProvider
{
    public TomlConfigurationProvider(TomlConfigurationSource source) : base(source)
    {
    }

    public override void Load(Stream stream) => Data = TomlConfigurationParser.Parse(stream);
}

public class TomlStreamConfigurationSource : StreamConfigurationSource
{
    public override IConfigurationProvider Build(IConfigurationBuilder builder) => new TomlStreamConfigurationProvider(this);
}

public class TomlStreamConfigurationProvider : StreamConfigurationProvider
{
    public TomlStreamConfigurationProvider(TomlStreamConfigurationSource source) : base(source)
    {
    }

    public override void Load(Stream stream) => Data = TomlConfigurationParser.Parse(stream);
}
