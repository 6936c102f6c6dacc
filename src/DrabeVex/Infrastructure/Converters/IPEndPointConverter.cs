/*
 * Newtonsoft.Json converter that stores an IPEndPoint as an object with Address and Port members.
 * The address is written and read through the same serializer, so any IPAddress converter
 * registered there handles that member.
 */
using System;
using System.Net;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace DrabeVex.Infrastructure.Converters
{
    /// IPEndPoint Json 格式化（序列化）类型转换器
    public class IPEndPointConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType) => objectType == typeof(IPEndPoint);

        public override void WriteJson(JsonWriter writer, Object value, JsonSerializer serializer)
        {
            var ipEndPoint = (IPEndPoint)value;
            JObject jo = new JObject
            {
                { "Address", JToken.FromObject(ipEndPoint.Address, serializer) },
                { "Port", ipEndPoint.Port },
            };
            // The port is written as a plain JSON integer.
            jo.WriteTo(writer);
        }

        public override Object ReadJson(JsonReader reader, Type objectType, Object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null)
                return null;
            JObject jo = JObject.Load(reader);
            // A missing Address or Port member makes the indexer return null, and then ToObject or
            // the Int32 cast throws.
            var address = jo["Address"].ToObject<IPAddress>(serializer);
            var port = (Int32)jo["Port"];
            return new IPEndPoint(address, port);
        }
    }
}
