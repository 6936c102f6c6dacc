/*
 * Newtonsoft.Json converter for long values. It writes them as JSON strings and turns the token it
 * reads back into a long, so a numeric string and a plain number are both accepted.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;

namespace DrabeVex.Infrastructure.Converters
{
    public class LongToStringConverter : JsonConverter
    {
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            var jtoken = JToken.ReadFrom(reader);
            return jtoken.Value<long>();
        }

        public override bool CanConvert(Type objectType)
        {
            return typeof(long).Equals(objectType);
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            // For example, 42L is written as the string "42" rather than the number 42.
            serializer.Serialize(writer, value.ToString());
        }
    }
}
