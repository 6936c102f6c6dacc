// Stand-in for the IDM server (identity management), which can't be reached here: just what the
// program's sync jobs call (src/DrabeVex/Jobs/RefreshUsersJob.cs, RefreshOrgsJob.cs). A job
// sends GET {IDM:UserSyncUrl} (here /users) or GET {IDM:OrgSyncUrl} (here /organizations) with the
// program's trusted headers X-UserId and X-Less; the stand-in checks that both are there, sends each
// of its users or organisations (seed.json, or --seed FILE; in the program's snake_case names) to
// the program's POST /x-api/users or /x-api/organizations with the headers it was sent, one at a
// time and in order, and answers the GET with what each send came back with. It keeps every send
// and its answer (GET /_stub/messages). The program's address is the program setting.
//
//   dotnet run --project stubs/IdmApi -- --urls http://127.0.0.1:5105 --program http://127.0.0.1:5180 [--seed FILE]
using System.Collections.Concurrent;
using System.Net.Http.Json;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace IdmApi;

public sealed class IdmApiServer : IAsyncDisposable
{
    private static readonly JsonSerializerOptions Json = new(JsonSerializerDefaults.Web)
    {
        PropertyNamingPolicy = JsonNamingPolicy.SnakeCaseLower,
        Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
    };

    private readonly WebApplication _app;

    public IdmData Data { get; }

    /// <summary>Where it listens, e.g. http://127.0.0.1:5105.</summary>
    public string Url => _app.Urls.First();

    private IdmApiServer(WebApplication app, IdmData data)
    {
        _app = app;
        Data = data;
    }

    public static async Task Main(string[] args)
    {
        var builder = WebApplication.CreateBuilder(args);
        var seed = builder.Configuration["seed"];
        var program = builder.Configuration["program"] ?? throw new ArgumentException("--program URL (the program's address) is required");
        var data = seed == null ? IdmData.Default() : IdmData.Parse(await File.ReadAllTextAsync(seed));
        var app = builder.Build();
        Map(app, data, new HttpClient(new HttpClientHandler { AllowAutoRedirect = false }) { BaseAddress = new Uri(program) });
        await app.RunAsync();
    }

    /// <summary>
    /// Starts it in this process on 127.0.0.1 (a free port unless one is given); it reaches the
    /// program through the given client (its base address the program's, following no redirects).
    /// </summary>
    public static async Task<IdmApiServer> StartAsync(IdmData data, HttpClient program, string url = "http://127.0.0.1:0")
    {
        var builder = WebApplication.CreateSlimBuilder();
        builder.WebHost.UseUrls(url);
        builder.Logging.SetMinimumLevel(LogLevel.Warning);
        var app = builder.Build();
        Map(app, data, program);
        await app.StartAsync();
        return new IdmApiServer(app, data);
    }

    public async ValueTask DisposeAsync() => await _app.DisposeAsync();

    private static void Map(WebApplication app, IdmData data, HttpClient program)
    {
        app.MapGet("/users", (HttpRequest r) => SendAsync(r, data, program, "/x-api/users", data.Users));
        app.MapGet("/organizations", (HttpRequest r) => SendAsync(r, data, program, "/x-api/organizations", data.Organizations));

        // For tests and tries: what it sent, and what came back.
        app.MapGet("/_stub/messages", () => Results.Json(data.Sends, Json));
    }

    private static async Task<IResult> SendAsync(HttpRequest r, IdmData data, HttpClient program, string path, List<JsonObject> items)
    {
        var userId = r.Headers["X-UserId"].ToString();
        var less = r.Headers["X-Less"].ToString();
        if (userId.Length == 0 || less.Length == 0)
            return Results.Json(new { error = "X-UserId and X-Less are required" }, Json, statusCode: 401);

        var sends = new List<IdmSend>();
        foreach (var item in items)
        {
            using var request = new HttpRequestMessage(HttpMethod.Post, path) { Content = JsonContent.Create(item) };
            request.Headers.Add("X-UserId", userId);
            request.Headers.Add("X-Less", less);
            using var response = await program.SendAsync(request, r.HttpContext.RequestAborted);
            var send = new IdmSend { Path = path, Sent = item, Status = (int)response.StatusCode, Answer = await response.Content.ReadAsStringAsync() };
            data.Sends.Enqueue(send);
            sends.Add(send);
        }
        return Results.Json(new { sent = sends.Count, results = sends }, Json);
    }
}

/// <summary>The stand-in's data: the users and organisations it sends, and every send.</summary>
public sealed class IdmData
{
    /// <summary>Bodies of POST /x-api/organizations, parents before their children.</summary>
    public List<JsonObject> Organizations { get; set; } = [];
    /// <summary>Bodies of POST /x-api/users.</summary>
    public List<JsonObject> Users { get; set; } = [];

    public ConcurrentQueue<IdmSend> Sends { get; } = new();

    public static IdmData Parse(string json) => JsonSerializer.Deserialize<IdmData>(json, new JsonSerializerOptions(JsonSerializerDefaults.Web)
    {
        PropertyNamingPolicy = JsonNamingPolicy.SnakeCaseLower,
    });

    /// <summary>The data in seed.json.</summary>
    public static IdmData Default()
    {
        using var stream = typeof(IdmData).Assembly.GetManifestResourceStream("IdmApi.seed.json")!;
        return Parse(new StreamReader(stream).ReadToEnd());
    }
}

/// <summary>One user or organisation sent to the program, and the program's answer.</summary>
public sealed class IdmSend
{
    public string Path { get; set; }
    public JsonObject Sent { get; set; }
    public int Status { get; set; }
    public string Answer { get; set; }
}
