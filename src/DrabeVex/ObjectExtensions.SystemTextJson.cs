/*
 * Serializes objects to JSON with System.Text.Json, using either declared property names or
 * snake_case names. Both options sets leave non-ASCII text unescaped and stop on reference cycles
 * instead of throwing. Strings are returned unchanged rather than being quoted.
 */
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Unicode;
using DrabeVex.Serialization;
using Newtonsoft.Json;

namespace DrabeVex;

public static partial class ObjectExtensions
{
    public static string ToJsonText(this object obj)
    {
        //确保Newtonjson已经设定了JSON字符串支持的编码
        JsonSerializerSettings s = AppJsonSerializerSettings
            .SnakeCase;
        // A string input is returned as is. For example, abc comes back as abc, not "abc" with
        // quotes.
        if (obj is string)
        {
            return obj.ToString();
        }

        return System.Text.Json.JsonSerializer.Serialize(obj, DefaultJsonSerializerOptions);
    }

    public static string ToSnacKJsonText(this object obj)
    {
        //确保Newtonjson已经设定了JSON字符串支持的编码
        JsonSerializerSettings s = AppJsonSerializerSettings.SnakeCase;
        if (obj is string)
        {
            return obj.ToString();
        }

        return System.Text.Json.JsonSerializer.Serialize(obj, SnackJsonSerializerOptions);
    }

    /// <summary>
    /// Converts names to lower snake case, so UserName becomes user_name. IgnoreCycles writes null
    /// where an object would repeat along the current path.
    /// </summary>
    public static JsonSerializerOptions SnackJsonSerializerOptions { get; } = new JsonSerializerOptions
    {
        PropertyNamingPolicy = JsonNamingPolicy.SnakeCaseLower,
                
        Encoder = JavaScriptEncoder.Create(UnicodeRanges.All),

        ReferenceHandler = ReferenceHandler.IgnoreCycles
    };

    /// <summary>
    /// Keeps property names as declared.
    /// </summary>
    public static JsonSerializerOptions DefaultJsonSerializerOptions { get; } = new JsonSerializerOptions
    {
        Encoder = JavaScriptEncoder.Create(UnicodeRanges.All),

        ReferenceHandler = ReferenceHandler.IgnoreCycles
    };
}
