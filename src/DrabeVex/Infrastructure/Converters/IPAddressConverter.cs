/*
 * Newtonsoft.Json converter that writes an IPAddress as its string form and reads it back with
 * IPAddress.Parse. A JSON null reads as a null address.
 */
using System;
using System.Net;
using Newtonsoft.Json;

namespace DrabeVex.Infrastructure.Converters
{
    /// IPAddress Json 格式化（序列化）类型转换器
    public class IPAddressConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType) => objectType == typeof(IPAddress);

        public override void WriteJson(JsonWriter writer, Object value, JsonSerializer serializer)
        {
            writer.WriteValue(value.ToString());
        }

        public override Object ReadJson(JsonReader reader, Type objectType, Object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null)
                return null;
            // Malformed text makes IPAddress.Parse throw FormatException.
            return IPAddress.Parse((String)reader.Value);
        }
    }
}
