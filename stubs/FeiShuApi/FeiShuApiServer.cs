// Stand-in for the FeiShu open API server (and its sign-in service), which can't be reached here:
// just the calls the FeiShu plug-in makes (src/DrabeVex.FeiShu/FeiShu/Services/FeiShuService.cs),
// answered from the data it is given (seed.json, or --seed FILE) in the snake_case names the
// plug-in reads. It checks what it is sent (the app id and secret, the app and tenant tokens, the
// sign-in code, the receivers and the card JSON) and keeps the messages it is sent and their
// updates, for tests and tries to check (GET /_stub/messages). Its sign-in is a plain one: it signs
// in the user it was given (sign_in_as, or POST /_stub/sign-in {"user_id": ...}) and sends the
// browser back with a one-time code.
//
//   dotnet run --project stubs/FeiShuApi -- --urls http://127.0.0.1:5102 [--seed FILE]
using System.Collections.Concurrent;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace FeiShuApi;

/// <summary>
/// Serves a fake of the FeiShu open API with ASP.NET Core minimal APIs, either as its own program
/// (Main, with an optional seed file) or started in-process on a free port for tests (StartAsync).
/// Every route reads and writes one shared FeiShuData. The token routes check the app id and secret
/// and store random tokens; the other routes accept only a Bearer token from the matching store.
/// The sign-in page maps a one-time code to SignInAs, and the access_token route removes that code
/// and answers with that user's profile. Card messages are checked, queued in Messages, and patched
/// by appending to Updates. The /_stub routes expose the queued messages and set who signs in.
/// </summary>
public sealed class FeiShuApiServer : IAsyncDisposable
{
    private static readonly JsonSerializerOptions Json = new(JsonSerializerDefaults.Web)
    {
        PropertyNamingPolicy = JsonNamingPolicy.SnakeCaseLower,
        Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
    };

    private readonly WebApplication _app;

    public FeiShuData Data { get; }

    /// <summary>Where it listens, e.g. http://127.0.0.1:5102.</summary>
    public string Url => _app.Urls.First();

    private FeiShuApiServer(WebApplication app, FeiShuData data)
    {
        _app = app;
        Data = data;
    }

    public static async Task Main(string[] args)
    {
        var builder = WebApplication.CreateBuilder(args);
        var seed = builder.Configuration["seed"];
        var data = seed == null ? FeiShuData.Default() : FeiShuData.Parse(await File.ReadAllTextAsync(seed));
        var app = builder.Build();
        Map(app, data);
        await app.RunAsync();
    }

    /// <summary>Starts it in this process on 127.0.0.1 (a free port unless one is given).</summary>
    public static async Task<FeiShuApiServer> StartAsync(FeiShuData data, string url = "http://127.0.0.1:0")
    {
        var builder = WebApplication.CreateSlimBuilder();
        builder.WebHost.UseUrls(url);
        builder.Logging.SetMinimumLevel(LogLevel.Warning);
        var app = builder.Build();
        Map(app, data);
        await app.StartAsync();
        return new FeiShuApiServer(app, data);
    }

    public async ValueTask DisposeAsync() => await _app.DisposeAsync();

    private static IResult Ok(object data = null) => Results.Json(new { code = 0, msg = "success", data }, Json);

    private static IResult Error(int code, string message, int status = 400) => Results.Json(new { code, msg = message }, Json, statusCode: status);

    private static IResult Unauthorized() => Error(99991663, "invalid access token", 401);

    private static void Map(WebApplication app, FeiShuData data)
    {
        app.MapPost("/open-apis/auth/v3/app_access_token/internal", async (HttpRequest r) =>
        {
            if (!await Credentials(data, r)) return Error(10003, "invalid app_id or app_secret");
            var token = "a-" + Guid.NewGuid().ToString("N");
            data.AppTokens[token] = true;
            // The reply says the token expires in 7200 seconds, but this stub never expires it: it
            // stays in AppTokens until the server stops. The real service's tokens do expire. The
            // tenant token route below works the same way.
            return Results.Json(new { code = 0, msg = "ok", app_access_token = token, expire = 7200 }, Json);
        });

        app.MapPost("/open-apis/auth/v3/tenant_access_token/internal", async (HttpRequest r) =>
        {
            if (!await Credentials(data, r)) return Error(10003, "invalid app_id or app_secret");
            var token = "t-" + Guid.NewGuid().ToString("N");
            data.TenantTokens[token] = true;
            return Results.Json(new { code = 0, msg = "ok", tenant_access_token = token, expire = 7200 }, Json);
        });

        // The sign-in service: the user it was given signs in, and the browser goes back.
        app.MapGet("/open-apis/authen/v1/index", (string redirect_uri, string state, string app_id) =>
        {
            if (app_id != data.AppId) return Results.BadRequest("invalid app_id");
            if (!Uri.TryCreate(redirect_uri, UriKind.Absolute, out _)) return Results.BadRequest("invalid redirect_uri");
            if (data.User(data.SignInAs) == null) return Results.BadRequest("no user signs in");
            var code = "code-" + Guid.NewGuid().ToString("N");
            data.Codes[code] = data.SignInAs;
            var sep = redirect_uri.Contains('?') ? "&" : "?";
            return Results.Redirect($"{redirect_uri}{sep}code={code}&state={Uri.EscapeDataString(state ?? "")}");
        });

        app.MapPost("/open-apis/authen/v1/access_token", async (HttpRequest r) =>
        {
            if (!Bearer(r, data.AppTokens)) return Unauthorized();
            var body = await r.ReadFromJsonAsync<JsonObject>();
            var code = (string)body?["code"];
            if ((string)body?["grant_type"] != "authorization_code" || code == null || !data.Codes.TryRemove(code, out var userId))
                return Error(20003, "invalid code");
            var u = data.User(userId);
            return Ok(new
            {
                user_id = u.UserId, name = u.Name, en_name = u.EnName, mobile = u.Mobile, avatar_url = u.AvatarUrl,
                email = u.Email, enterprise_email = u.EnterpriseEmail, open_id = u.OpenId, tenant_key = data.Tenant.TenantKey,
                job_title = u.JobTitle, token_type = "Bearer", access_token = "u-" + Guid.NewGuid().ToString("N"),
                expires_in = 7200, refresh_token = "ur-" + Guid.NewGuid().ToString("N"), refresh_expires_in = 2592000
            });
        });

        app.MapGet("/open-apis/tenant/v2/tenant/query", (HttpRequest r) =>
            Bearer(r, data.TenantTokens) ? Ok(new { tenant = data.Tenant }) : Unauthorized());

        app.MapGet("/open-apis/contact/v3/departments/{id}/children", (HttpRequest r, string id, bool? fetch_child, int? page_size, string page_token) =>
        {
            if (!Bearer(r, data.TenantTokens)) return Unauthorized();
            if (id != "0" && data.Departments.All(d => d.DepartmentId != id)) return Error(40003, "department not found");
            var children = data.Departments.Where(d => d.ParentDepartmentId == id).ToList();
            if (fetch_child == true)
            {
                for (var i = 0; i < children.Count; i++)
                {
                    children.AddRange(data.Departments.Where(d => d.ParentDepartmentId == children[i].DepartmentId));
                }
            }
            return Page(children, page_size, page_token);
        });

        app.MapGet("/open-apis/contact/v3/users/find_by_department", (HttpRequest r, string department_id, int? page_size, string page_token) =>
        {
            if (!Bearer(r, data.TenantTokens)) return Unauthorized();
            if (r.Query["user_id_type"] != "user_id" || r.Query["department_id_type"] != "department_id") return Error(99992402, "invalid id type");
            var users = data.Users.Where(u => u.DepartmentIds.Contains(department_id)).Select(u => new
            {
                user_id = u.UserId, name = u.Name, en_name = u.EnName, mobile = u.Mobile, email = u.Email,
                enterprise_email = u.EnterpriseEmail, open_id = u.OpenId, avatar_url = u.AvatarUrl, job_title = u.JobTitle
            });
            return Page(users.ToList(), page_size, page_token);
        });

        app.MapGet("/open-apis/contact/v3/users/{userId}", (HttpRequest r, string userId) =>
        {
            if (!Bearer(r, data.TenantTokens)) return Unauthorized();
            if (r.Query["user_id_type"] != "user_id") return Error(99992402, "invalid user_id_type");
            var u = data.User(userId);
            if (u == null) return Error(41050, "user not found", 404);
            return Ok(new
            {
                user = new
                {
                    user_id = u.UserId, name = u.Name, open_id = u.OpenId, email = u.Email, employee_no = u.EmployeeNo,
                    job_title = u.JobTitle, avatar = new { avatar_origin = u.AvatarUrl, avatar_72 = u.AvatarUrl, avatar_240 = u.AvatarUrl, avatar_640 = u.AvatarUrl }
                }
            });
        });

        app.MapPost("/open-apis/contact/v3/users/batch_get_id", async (HttpRequest r) =>
        {
            if (!Bearer(r, data.TenantTokens)) return Unauthorized();
            var body = await r.ReadFromJsonAsync<JsonObject>();
            var mobiles = body?["mobiles"]?.AsArray().Select(m => (string)m).ToArray() ?? [];
            var emails = body?["emails"]?.AsArray().Select(m => (string)m).ToArray() ?? [];
            var found = data.Users.Where(u => mobiles.Any(m => u.Mobile != null && m.Length > 0 && u.Mobile.EndsWith(m))
                                              || emails.Any(e => e.Equals(u.Email, StringComparison.OrdinalIgnoreCase)));
            return Ok(new { user_list = found.Select(u => new { user_id = u.UserId, mobile = u.Mobile, email = u.Email }) });
        });

        app.MapPost("/open-apis/im/v1/messages", async (HttpRequest r) =>
        {
            if (!Bearer(r, data.TenantTokens)) return Unauthorized();
            if (r.Query["receive_id_type"] != "user_id") return Error(99992402, "invalid receive_id_type");
            var body = await r.ReadFromJsonAsync<JsonObject>();
            var to = (string)body?["receive_id"];
            if (data.User(to) == null) return Error(230013, "receiver not found");
            if ((string)body["msg_type"] != "interactive" || Card((string)body["content"]) is not { } card) return Error(230001, "invalid card content");
            var uuid = (string)body["uuid"];
            // An earlier message with the same uuid is returned as it stands, at any age, and the
            // repeat's receiver and card are ignored. The real service deduplicates a uuid only
            // within an hour.
            var message = data.Messages.FirstOrDefault(m => uuid != null && m.Uuid == uuid);
            if (message == null)
            {
                message = new FeiShuMessage { MessageId = "om_" + Guid.NewGuid().ToString("N"), ReceiveId = to, Uuid = uuid, Card = card };
                data.Messages.Enqueue(message);
            }
            return Ok(new { message_id = message.MessageId, msg_type = "interactive", chat_id = "oc_" + to });
        });

        app.MapMethods("/open-apis/im/v1/messages/{messageId}", ["PATCH"], async (HttpRequest r, string messageId) =>
        {
            if (!Bearer(r, data.TenantTokens)) return Unauthorized();
            var message = data.Messages.FirstOrDefault(m => m.MessageId == messageId);
            if (message == null) return Results.Json(new { code = 230011, msg = "message not found" }, Json);
            var body = await r.ReadFromJsonAsync<JsonObject>();
            if (Card((string)body?["content"]) is not { } card) return Results.Json(new { code = 230001, msg = "invalid card content" }, Json);
            message.Updates.Add(card);
            return Ok();
        });

        // For tests and tries: what it was sent, and who signs in.
        app.MapGet("/_stub/messages", () => Results.Json(data.Messages, Json));
        app.MapPost("/_stub/sign-in", async (HttpRequest r) =>
        {
            var body = await r.ReadFromJsonAsync<JsonObject>();
            data.SignInAs = (string)body?["user_id"];
            return Results.Json(new { sign_in_as = data.SignInAs }, Json);
        });
    }

    private static async Task<bool> Credentials(FeiShuData data, HttpRequest r)
    {
        var body = await r.ReadFromJsonAsync<JsonObject>();
        return (string)body?["app_id"] == data.AppId && (string)body?["app_secret"] == data.AppSecret;
    }

    private static bool Bearer(HttpRequest r, ConcurrentDictionary<string, bool> tokens)
    {
        var header = r.Headers.Authorization.ToString();
        return header.StartsWith("Bearer ") && tokens.ContainsKey(header["Bearer ".Length..]);
    }

    /// <summary>The card, when content is the JSON text of one (a header title and elements).</summary>
    private static JsonObject Card(string content)
    {
        try
        {
            var card = JsonNode.Parse(content ?? "") as JsonObject;
            return card?["header"]?["title"]?["content"] != null && card["elements"] is JsonArray ? card : null;
        }
        catch (JsonException)
        {
            return null;
        }
    }

    private static IResult Page<T>(List<T> items, int? pageSize, string pageToken)
    {
        var size = Math.Clamp(pageSize ?? 50, 1, 50);
        // Page tokens here are decimal offsets into the list, and anything unparsable counts as 0.
        // The real service's tokens are opaque. For example, 120 items with page_size 50 give
        // tokens "50", then "100", then "" once has_more is false.
        var start = int.TryParse(pageToken, out var n) ? n : 0;
        var page = items.Skip(start).Take(size).ToList();
        var more = start + size < items.Count;
        return Ok(new { has_more = more, page_token = more ? (start + size).ToString() : "", items = page });
    }
}

/// <summary>The stand-in's data: what it answers from, and what it is sent.</summary>
public sealed class FeiShuData
{
    public string AppId { get; set; }
    public string AppSecret { get; set; }
    public FeiShuTenant Tenant { get; set; }
    public List<FeiShuDepartment> Departments { get; set; } = [];
    public List<FeiShuUser> Users { get; set; } = [];
    /// <summary>The user its sign-in service signs in.</summary>
    public string SignInAs { get; set; }

    public ConcurrentQueue<FeiShuMessage> Messages { get; } = new();
    internal ConcurrentDictionary<string, bool> AppTokens { get; } = new();
    internal ConcurrentDictionary<string, bool> TenantTokens { get; } = new();
    internal ConcurrentDictionary<string, string> Codes { get; } = new();

    public FeiShuUser User(string userId) => Users.FirstOrDefault(u => u.UserId == userId);

    public static FeiShuData Parse(string json) => JsonSerializer.Deserialize<FeiShuData>(json, new JsonSerializerOptions(JsonSerializerDefaults.Web)
    {
        PropertyNamingPolicy = JsonNamingPolicy.SnakeCaseLower,
    });

    /// <summary>The data in seed.json.</summary>
    public static FeiShuData Default()
    {
        using var stream = typeof(FeiShuData).Assembly.GetManifestResourceStream("FeiShuApi.seed.json")!;
        return Parse(new StreamReader(stream).ReadToEnd());
    }
}

public sealed class FeiShuTenant
{
    public string Name { get; set; }
    public string TenantKey { get; set; }
}

public sealed class FeiShuDepartment
{
    public string DepartmentId { get; set; }
    public string Name { get; set; }
    /// <summary>"0" under the root.</summary>
    public string ParentDepartmentId { get; set; }
    public string LeaderUserId { get; set; }
    public long Order { get; set; }
}

public sealed class FeiShuUser
{
    public string UserId { get; set; }
    public string Name { get; set; }
    public string EnName { get; set; }
    public string Mobile { get; set; }
    public string Email { get; set; }
    public string EnterpriseEmail { get; set; }
    public string OpenId { get; set; }
    public string AvatarUrl { get; set; }
    public string JobTitle { get; set; }
    public string EmployeeNo { get; set; }
    /// <summary>"0" for the root.</summary>
    public string[] DepartmentIds { get; set; } = [];
}

public sealed class FeiShuMessage
{
    public string MessageId { get; set; }
    public string ReceiveId { get; set; }
    public string Uuid { get; set; }
    public JsonObject Card { get; set; }
    /// <summary>The cards it was updated with, in order.</summary>
    public List<JsonObject> Updates { get; } = [];
}
