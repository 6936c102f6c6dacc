// Stand-in for the package EasyNetQ.DI.Microsoft, which isn't served here: EasyNetQ 8 registers
// itself with Microsoft DI, so RegisterEasyNetQ hands on to it, with the messages in Newtonsoft.Json
// as the program's other JSON is.
using System.Buffers;
using System.Text;
using EasyNetQ.Internals;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json;

namespace EasyNetQ.DI.Microsoft;

public static class ServiceCollectionExtensions
{
    public static IServiceCollection RegisterEasyNetQ(this IServiceCollection services, string connectionString)
    {
        services.AddEasyNetQ(connectionString).Services.AddSingleton<ISerializer, NewtonsoftJsonSerializer>();
        return services;
    }
}

/// <summary>
/// Messages as Newtonsoft.Json text. A member declared as an interface, a base type or object
/// carries its concrete type ($type), so an event comes back as it was sent.
/// </summary>
public class NewtonsoftJsonSerializer : ISerializer
{
    private static readonly JsonSerializer Serializer = JsonSerializer.Create(new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.Auto });

    public IMemoryOwner<byte> MessageToBytes(Type messageType, object message)
    {
        var stream = new ArrayPooledMemoryStream();
        using (var writer = new StreamWriter(stream, new UTF8Encoding(false), 1024, leaveOpen: true))
        {
            Serializer.Serialize(writer, message, messageType);
        }
        return stream;
    }

    public object BytesToMessage(Type messageType, in ReadOnlyMemory<byte> bytes)
    {
        using var reader = new StringReader(Encoding.UTF8.GetString(bytes.Span));
        return Serializer.Deserialize(reader, messageType);
    }
}
