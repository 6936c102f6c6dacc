using DrabeVex.Serialization;
using Newtonsoft.Json;

namespace DrabeVex.FeiShu.Services;

public static class JsonExtensions
{
    public static string ToJson(this object obj)
    {
        // Null input and serialization failures both return an empty string, never null or an
        // exception.
        if (obj == null)
        {
            return string.Empty;
        }
        try
        {
            return JsonConvert.SerializeObject(obj);
        }
        catch (Exception)
        {
            return string.Empty;
        }
    }

    /// <summary>
    /// Returns default for null, empty or unparsable JSON, so callers cannot tell bad input from a
    /// null value.
    /// Reads the server's snake_case names (user_id, has_more, ...), as Flurl's JSON is set up to
    /// (AppJsonSerializerSettings.SnakeCase, Startup.Init).
    /// </summary>
    public static T? To<T>(this string json)
    {
        if (string.IsNullOrEmpty(json))
        {
            return default;
        }
        try
        {
            return JsonConvert.DeserializeObject<T>(json, AppJsonSerializerSettings.SnakeCase);
        }
        catch (Exception)
        {
            return default;
        }
    }
}
