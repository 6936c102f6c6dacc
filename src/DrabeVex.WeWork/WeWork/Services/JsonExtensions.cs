using DrabeVex.Serialization;
using Newtonsoft.Json;

namespace DrabeVex.WeWork.Services;

public static class JsonExtensions
{
    /// <summary>
    /// Returns an empty string for null input or when serialization throws.
    /// </summary>
    public static string ToJson(this object obj)
    {
        if (obj == null)
            return string.Empty;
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
    /// Returns default for null or empty input and for any parse failure, so callers must handle
    /// null.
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
