// Stand-in for the package Flurl.Http.Newtonsoft, which isn't served here: Flurl's JSON bodies
// read and written by Newtonsoft.Json with the given settings.
using Flurl.Http.Configuration;
using Newtonsoft.Json;

namespace Flurl.Http.Newtonsoft;

public class NewtonsoftJsonSerializer(JsonSerializerSettings settings) : ISerializer
{
    private readonly JsonSerializer _serializer = JsonSerializer.Create(settings);

    public string Serialize(object obj) => JsonConvert.SerializeObject(obj, settings);

    public T Deserialize<T>(string s) => s == null ? default : JsonConvert.DeserializeObject<T>(s, settings);

    public T Deserialize<T>(Stream stream)
    {
        using var reader = new JsonTextReader(new StreamReader(stream));
        return _serializer.Deserialize<T>(reader);
    }
}

public static class FlurlClientCacheExtensions
{
    /// <summary>
    /// Every client that the cache builds from now on uses Newtonsoft.Json with these settings.
    /// </summary>
    public static IFlurlClientCache UseNewtonsoft(this IFlurlClientCache cache, JsonSerializerSettings settings)
        => cache.WithDefaults(builder => builder.Settings.JsonSerializer = new NewtonsoftJsonSerializer(settings));
}
