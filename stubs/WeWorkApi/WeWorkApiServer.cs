// Stand-in for the WeWork open API server (and its sign-in service), which can't be reached here:
// just the calls the WeWork plug-in makes (src/DrabeVex.WeWork/WeWork/Services/WeWorkService.cs),
// answered from the data it is given (seed.json, or --seed FILE) in the snake_case names the
// plug-in reads. It checks what it is sent (the corp id and secret, the access token, the agent id,
// the sign-in code and ticket, the receivers) and keeps the messages, for tests and tries to check
// (GET /_stub/messages). Its sign-in is a plain one: it signs in the user it was given (sign_in_as,
// or POST /_stub/sign-in {"userid": ...}) and sends the browser back with a one-time code.
//
//   dotnet run --project stubs/WeWorkApi -- --urls http://127.0.0.1:5101 [--seed FILE]
using System.Collections.Concurrent;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace WeWorkApi;

public sealed class WeWorkApiServer : IAsyncDisposable
{
    private static readonly JsonSerializerOptions Json = new(JsonSerializerDefaults.Web)
    {
        PropertyNamingPolicy = JsonNamingPolicy.SnakeCaseLower,
        Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
    };

    private readonly WebApplication _app;

    public WeWorkData Data { get; }

    /// <summary>Where it listens, e.g. http://127.0.0.1:5101.</summary>
    public string Url => _app.Urls.First();

    private WeWorkApiServer(WebApplication app, WeWorkData data)
    {
        _app = app;
        Data = data;
    }

    public static async Task Main(string[] args)
    {
        var builder = WebApplication.CreateBuilder(args);
        var seed = builder.Configuration["seed"];
        var data = seed == null ? WeWorkData.Default() : WeWorkData.Parse(await File.ReadAllTextAsync(seed));
        var app = builder.Build();
        Map(app, data);
        await app.RunAsync();
    }

    /// <summary>Starts it in this process on 127.0.0.1 (a free port unless one is given).</summary>
    public static async Task<WeWorkApiServer> StartAsync(WeWorkData data, string url = "http://127.0.0.1:0")
    {
        var builder = WebApplication.CreateSlimBuilder();
        builder.WebHost.UseUrls(url);
        builder.Logging.SetMinimumLevel(LogLevel.Warning);
        var app = builder.Build();
        Map(app, data);
        await app.StartAsync();
        return new WeWorkApiServer(app, data);
    }

    public async ValueTask DisposeAsync() => await _app.DisposeAsync();

    private static IResult Ok(object body) => Results.Json(body, Json);

    private static IResult Error(int code, string message) => Ok(new { errcode = code, errmsg = message });

    private static void Map(WebApplication app, WeWorkData data)
    {
        app.MapGet("/cgi-bin/gettoken", (string corpid, string corpsecret) =>
        {
            if (corpid != data.CorpId || corpsecret != data.CorpSecret) return Error(40001, "invalid credential");
            var token = "ww-token-" + Guid.NewGuid().ToString("N");
            data.Tokens[token] = true;
            // The token is kept until the process ends, so it never expires here, unlike WeWork,
            // which refuses an access token after its expires_in seconds.
            return Ok(new { errcode = 0, errmsg = "ok", access_token = token, expires_in = 7200 });
        });

        // The sign-in service: in the WeWork client, and by QR code in a browser.
        app.MapGet("/connect/oauth2/authorize", (HttpRequest r) => SignIn(data, r, true));
        app.MapGet("/wwopen/sso/qrConnect", (HttpRequest r) => SignIn(data, r, false));

        app.MapGet("/cgi-bin/auth/getuserinfo", (string access_token, string code) =>
        {
            if (!data.Tokens.ContainsKey(access_token)) return Error(40014, "invalid access_token");
            if (code == null || !data.Codes.TryRemove(code, out var userId)) return Error(40029, "invalid code");
            var ticket = "ticket-" + Guid.NewGuid().ToString("N");
            data.Tickets[ticket] = userId;
            return Ok(new { errcode = 0, errmsg = "ok", userid = userId, user_ticket = ticket });
        });

        app.MapPost("/cgi-bin/auth/getuserdetail", async (string access_token, HttpRequest r) =>
        {
            if (!data.Tokens.ContainsKey(access_token)) return Error(40014, "invalid access_token");
            var body = await r.ReadFromJsonAsync<JsonObject>();
            var ticket = (string)body?["user_ticket"];
            if (ticket == null || !data.Tickets.TryRemove(ticket, out var userId)) return Error(40129, "invalid user_ticket");
            var u = data.User(userId);
            return Ok(new
            {
                errcode = 0, errmsg = "ok", userid = u.Userid, gender = u.Gender, avatar = u.Avatar, qr_code = u.QrCode,
                mobile = u.Mobile, email = u.Email, biz_mail = u.BizMail, address = u.Address
            });
        });

        app.MapGet("/cgi-bin/user/get", (string access_token, string userid) =>
        {
            if (!data.Tokens.ContainsKey(access_token)) return Error(40014, "invalid access_token");
            var u = data.User(userid);
            if (u == null) return Error(60111, "userid not found");
            return Ok(new
            {
                errcode = 0, errmsg = "ok", userid = u.Userid, name = u.Name, position = u.Position, mobile = u.Mobile,
                gender = u.Gender, email = u.Email, avatar = u.Avatar, open_user_id = u.OpenUserId,
                department = u.Department, direct_leader = u.DirectLeader, status = u.Status
            });
        });

        app.MapGet("/cgi-bin/department/list", (string access_token) =>
        {
            if (!data.Tokens.ContainsKey(access_token)) return Error(40014, "invalid access_token");
            return Ok(new { errcode = 0, errmsg = "ok", department = data.Departments });
        });

        app.MapGet("/cgi-bin/user/simplelist", (string access_token, long department_id) =>
        {
            if (!data.Tokens.ContainsKey(access_token)) return Error(40014, "invalid access_token");
            if (data.Departments.All(d => d.Id != department_id)) return Error(60123, "invalid department");
            var users = data.Users.Where(u => u.Department.Contains(department_id))
                .Select(u => new { userid = u.Userid, name = u.Name, open_user_id = u.OpenUserId, department = u.Department });
            return Ok(new { errcode = 0, errmsg = "ok", userlist = users });
        });

        app.MapPost("/cgi-bin/message/send", async (string access_token, HttpRequest r) =>
        {
            if (!data.Tokens.ContainsKey(access_token)) return Error(40014, "invalid access_token");
            var body = await r.ReadFromJsonAsync<JsonObject>();
            if ((int?)body?["agentid"] != data.AgentId) return Error(40056, "invalid agentid");
            // Only textcard messages are taken here; WeWork also sends other message types, such
            // as text and markdown.
            if ((string)body["msgtype"] != "textcard" || body["textcard"] is not JsonObject card) return Error(40008, "invalid message type");
            var to = ((string)body["touser"] ?? "").Split('|', StringSplitOptions.RemoveEmptyEntries);
            // One unknown receiver refuses the whole send here, and "@all" counts as an unknown
            // user id. WeWork instead sends to the valid receivers and lists the rest as
            // invaliduser, and it takes "@all" as everyone the app can reach.
            if (to.Length == 0 || to.Any(id => data.User(id) == null)) return Error(81013, "user invalid");
            var message = new WeWorkMessage
            {
                Msgid = "msg-" + Guid.NewGuid().ToString("N"),
                ToUser = to,
                Title = (string)card["title"],
                Description = (string)card["description"],
                Url = (string)card["url"],
                ButtonText = (string)card["btntxt"]
            };
            data.Messages.Enqueue(message);
            return Ok(new { errcode = 0, errmsg = "ok", msgid = message.Msgid });
        });

        app.MapPost("/cgi-bin/message/recall", async (string access_token, HttpRequest r) =>
        {
            if (!data.Tokens.ContainsKey(access_token)) return Error(40014, "invalid access_token");
            var body = await r.ReadFromJsonAsync<JsonObject>();
            var message = data.Messages.FirstOrDefault(m => m.Msgid == (string)body?["msgid"]);
            if (message == null) return Error(40008, "invalid msgid");
            message.Recalled = true;
            return Ok(new { errcode = 0, errmsg = "ok" });
        });

        // For tests and tries: what it was sent, and who signs in.
        app.MapGet("/_stub/messages", () => Ok(data.Messages));
        app.MapPost("/_stub/sign-in", async (HttpRequest r) =>
        {
            var body = await r.ReadFromJsonAsync<JsonObject>();
            data.SignInAs = (string)body?["userid"];
            return Ok(new { sign_in_as = data.SignInAs });
        });
    }

    /// <summary>
    /// Signs in the user it was given and sends the browser back to redirect_uri with a one-time
    /// code and the state it was sent.
    /// </summary>
    private static IResult SignIn(WeWorkData data, HttpRequest r, bool inClient)
    {
        var q = r.Query;
        if (q["appid"] != data.CorpId || q["agentid"] != data.AgentId.ToString()) return Results.BadRequest("invalid appid or agentid");
        if (inClient && (q["response_type"] != "code" || q["scope"] != "snsapi_privateinfo")) return Results.BadRequest("invalid response_type or scope");
        string redirect = q["redirect_uri"];
        if (!Uri.TryCreate(redirect, UriKind.Absolute, out _)) return Results.BadRequest("invalid redirect_uri");
        if (data.User(data.SignInAs) == null) return Results.BadRequest("no user signs in");
        var code = "code-" + Guid.NewGuid().ToString("N");
        data.Codes[code] = data.SignInAs;
        var sep = redirect.Contains('?') ? "&" : "?";
        return Results.Redirect($"{redirect}{sep}code={code}&state={Uri.EscapeDataString(q["state"].ToString())}");
    }
}

/// <summary>The stand-in's data: what it answers from, and what it is sent.</summary>
public sealed class WeWorkData
{
    public string CorpId { get; set; }
    public string CorpSecret { get; set; }
    public int AgentId { get; set; }
    public List<WeWorkDepartment> Departments { get; set; } = [];
    public List<WeWorkUser> Users { get; set; } = [];
    /// <summary>The user its sign-in service signs in.</summary>
    public string SignInAs { get; set; }

    public ConcurrentQueue<WeWorkMessage> Messages { get; } = new();
    internal ConcurrentDictionary<string, bool> Tokens { get; } = new();
    internal ConcurrentDictionary<string, string> Codes { get; } = new();
    internal ConcurrentDictionary<string, string> Tickets { get; } = new();

    public WeWorkUser User(string userId) => Users.FirstOrDefault(u => u.Userid == userId);

    public static WeWorkData Parse(string json) => JsonSerializer.Deserialize<WeWorkData>(json, new JsonSerializerOptions(JsonSerializerDefaults.Web)
    {
        PropertyNamingPolicy = JsonNamingPolicy.SnakeCaseLower,
    });

    /// <summary>The data in seed.json.</summary>
    public static WeWorkData Default()
    {
        using var stream = typeof(WeWorkData).Assembly.GetManifestResourceStream("WeWorkApi.seed.json")!;
        return Parse(new StreamReader(stream).ReadToEnd());
    }
}

public sealed class WeWorkDepartment
{
    public long Id { get; set; }
    public string Name { get; set; }
    public string NameEn { get; set; }
    public string DepartmentLeader { get; set; }
    public long Parentid { get; set; }
    public int Order { get; set; }
}

public sealed class WeWorkUser
{
    public string Userid { get; set; }
    public string Name { get; set; }
    public string Position { get; set; }
    public string Mobile { get; set; }
    public int Gender { get; set; }
    public string Email { get; set; }
    public string BizMail { get; set; }
    public string Avatar { get; set; }
    public string QrCode { get; set; }
    public string Address { get; set; }
    public string OpenUserId { get; set; }
    public long[] Department { get; set; } = [];
    public string[] DirectLeader { get; set; } = [];
    public int Status { get; set; } = 1;
}

public sealed class WeWorkMessage
{
    public string Msgid { get; set; }
    public string[] ToUser { get; set; }
    public string Title { get; set; }
    public string Description { get; set; }
    public string Url { get; set; }
    public string ButtonText { get; set; }
    public bool Recalled { get; set; }
}
