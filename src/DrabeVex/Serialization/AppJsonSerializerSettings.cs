using DrabeVex.Infrastructure.Converters;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace DrabeVex.Serialization
{
    /// <summary>
    /// The program's JSON settings (Newtonsoft): snake_case names, and the converters of
    /// DrabeVex.Infrastructure.Converters (IP addresses and end points as text, longs as strings).
    /// </summary>
    public static class AppJsonSerializerSettings
    {
        public static JsonSerializerSettings SnakeCase { get; } = new JsonSerializerSettings
        {
            ContractResolver = new DefaultContractResolver { NamingStrategy = new SnakeCaseNamingStrategy() },
            Converters = { new IPAddressConverter(), new IPEndPointConverter(), new LongToStringConverter() },
        };
    }
}
