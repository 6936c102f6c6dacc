using System.Diagnostics;
using System.Net;
using System.Net.Http.Json;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using Dapper;
using Npgsql;
using SsoProvider;

namespace DrabeVex.Tests.Web;

/// <summary>
/// Single sign-on against the provider's stand-in (stubs/SsoProvider), in this process: the program
/// is started as its users start it, in a process of its own with the [SSO] settings (they are read
/// when it starts), on its own database, set up by the trusted headers. A browser follows the
/// redirects between the two.
/// </summary>
public sealed class SsoSignInTests : IAsyncLifetime
{
    private SsoProviderServer _provider;
    private Process _program;
    private string _url;
    private readonly Browser _browser = new();

    /// <summary>
    /// xUnit makes a new instance for each test, so each test gets a fresh provider.
    /// </summary>
    public async Task InitializeAsync() => _provider = await SsoProviderServer.StartAsync(SsoData.Default());

    public async Task DisposeAsync()
    {
        // Kill(true) stops the whole process tree; the null checks cover a test that failed before
        // the program started.
        _program?.Kill(true);
        _program?.Dispose();
        await _provider.DisposeAsync();
    }

    /// <summary>The program with SSO on, set up, its admin the account of the stand-in's user.</summary>
    private async Task StartProgram(bool oidc)
    {
        // Port 0 lets the system pick a free port, which is read and released for the program to
        // bind.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        _url = "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        // The provider is given the program's sign-in and sign-out callback URLs, built from the
        // chosen port.
        _provider.Data.RedirectUris = [_url + "/signin-oidc", _url + "/signout-callback-oidc"];
        // Each mode has its own database, dropped first so that the program creates it afresh.
        var database = oidc ? "drabevex_test_oidc" : "drabevex_test_oauth2";
        TestSetup.DropDatabase(database);
        // The program's own build (with its plug-ins beside it), not the copy beside the tests, where
        // it would load the tests' assembly too.
        var bin = new DirectoryInfo(AppContext.BaseDirectory);
        // Five levels up from the test output folder reach the repository root; the configuration
        // folder and the framework folder names are taken from the tests' own output path.
        var dll = Path.Combine(bin.FullName, "../../../../../src/DrabeVex/bin", bin.Parent!.Name, bin.Name, "DrabeVex.dll");
        var start = new ProcessStartInfo("dotnet", $"{dll} --urls {_url}")
        {
            RedirectStandardOutput = true,
            Environment =
            {
                ["WebHost"] = _url,
                ["ConnectionStrings__Default"] = TestSetup.ConnectionString(database),
                ["DisabledJobs"] = "tests",
                ["SSO__AuthUrl"] = _provider.Url,
                ["SSO__UseOidc"] = oidc.ToString(),
                ["SSO__RequireHttps"] = "false",
                ["SSO__ClientId"] = _provider.Data.ClientId,
                ["SSO__ClientSecret"] = _provider.Data.ClientSecret,
                ["SSO__ClaimNameIdentifier"] = "account",
                ["SSO__LogoutUrl"] = _url + "/login?from=logout",
            },
        };
        // Completed from the program's output when it prints its listening line.
        var listening = new TaskCompletionSource();
        _program = new Process { StartInfo = start };
        _program.OutputDataReceived += (_, e) => { if (e.Data?.Contains("Now listening") == true) listening.TrySetResult(); };
        _program.Start();
        // Output events only fire once asynchronous reading has begun after Start.
        _program.BeginOutputReadLine();
        // WaitAsync throws if the program has not started listening within 90 s.
        await listening.Task.WaitAsync(TimeSpan.FromSeconds(90));

        await using var db = new NpgsqlConnection(TestSetup.ConnectionString(database));
        using var installer = new HttpClient { BaseAddress = new Uri(_url) };
        // The X-Less value is not this process's LeanApp.FingerPrint; it is read from the comment
        // on the schemaversions table of the program's database.
        installer.DefaultRequestHeaders.Add("X-Less", await db.ExecuteScalarAsync<string>("select obj_description('schemaversions'::regclass)"));
        installer.DefaultRequestHeaders.Add("X-UserId", "drabevex");
        (await installer.PostAsJsonAsync("/api/users/account/setup-admin",
            new { user_id = "zhangsan", user_name = "张三", password = "Passw0rd!", org_number = "hq", org_name = "总部" })).EnsureSuccessStatusCode();
        (await installer.PutAsync("/api/setup/step-done", null)).EnsureSuccessStatusCode();
    }

    [Fact]
    public async Task OAuth2_signs_the_provider_user_in_as_the_account_it_names_and_signing_out_shows_the_login_form()
    {
        await StartProgram(oidc: false);

        // Open follows the redirects to the provider and back, and reports the page it ends on.
        var (page, signedIn) = await _browser.Open(_url + "/dashboard");
        var claims = await _browser.Open(_url + "/api/auth/claims");
        var (_, signedOut) = await _browser.Open(_url + "/logout");
        var after = await _browser.Open(_url + "/api/auth/claims");

        Assert.Equal(_url + "/dashboard", page);
        Assert.Equal(HttpStatusCode.OK, signedIn.StatusCode);
        Assert.Contains("nameidentifier: zhangsan", await claims.Response.Content.ReadAsStringAsync());
        // The provider saw only a sign-in and a token request, so signing out under OAuth2 never
        // reached it.
        Assert.Equal(new[] { "sign-in", "token" }, _provider.Data.Events.Select(e => e.Kind));
        Assert.Contains("<form method=\"post\" action=\"/login?from=logout\"", await signedOut.Content.ReadAsStringAsync());
        Assert.Equal(HttpStatusCode.Unauthorized, after.Response.StatusCode);
    }

    [Fact]
    public async Task OIDC_signs_in_and_signing_out_reaches_the_users_open_pages_and_the_provider()
    {
        await StartProgram(oidc: true);
        await _browser.Open(_url + "/dashboard");
        // Streamed, so the call returns once the headers arrive while the event stream stays open.
        var events = new StreamReader(await (await _browser.Send(HttpMethod.Get, _url + "/sse", streamed: true)).Content.ReadAsStreamAsync());

        var (page, signedOut) = await _browser.Open(_url + "/logout");

        Assert.Equal(_url + "/login?from=logout", page);
        Assert.Contains("name=\"Password\"", await signedOut.Content.ReadAsStringAsync());
        Assert.Equal(new[] { "sign-in", "token", "sign-out" }, _provider.Data.Events.Select(e => e.Kind));
        using var timeout = new CancellationTokenSource(TimeSpan.FromSeconds(10));
        string line;
        // Reads until the logout event, the end of the stream, or the 10 s timeout, which throws.
        do line = await events.ReadLineAsync(timeout.Token); while (line != null && line != "event: logout");
        Assert.Equal("event: logout", line);
    }

    /// <summary>
    /// A browser on this machine: it keeps cookies (the sign-in's secure ones too, as browsers do
    /// for 127.0.0.1), follows redirects and posts the provider's form_post form.
    /// </summary>
    private sealed class Browser
    {
        private readonly CookieContainer _cookies = new();
        /// <summary>
        /// The handler's own cookie handling is off; Send sets and stores the Cookie headers
        /// itself.
        /// </summary>
        private readonly HttpClient _http = new(new HttpClientHandler { AllowAutoRedirect = false, UseCookies = false });

        /// <summary>
        /// Cookies are stored and looked up under the https form of the URL, so secure cookies also
        /// go out on plain http to 127.0.0.1.
        /// </summary>
        private static Uri Secure(Uri uri) => new UriBuilder(uri) { Scheme = "https" }.Uri;

        public async Task<HttpResponseMessage> Send(HttpMethod method, string url, HttpContent content = null, bool streamed = false)
        {
            var request = new HttpRequestMessage(method, url) { Content = content };
            var cookies = _cookies.GetCookieHeader(Secure(request.RequestUri));
            // GetCookieHeader gives an empty string when nothing matches, and then no header is
            // added.
            if (cookies != "") request.Headers.Add("Cookie", cookies);
            var response = await _http.SendAsync(request, streamed ? HttpCompletionOption.ResponseHeadersRead : HttpCompletionOption.ResponseContentRead);
            foreach (var cookie in response.Headers.TryGetValues("Set-Cookie", out var set) ? set : [])
            {
                _cookies.SetCookies(Secure(request.RequestUri), cookie);
            }
            return response;
        }

        /// <summary>The page it ends on, and its response.</summary>
        public async Task<(string Url, HttpResponseMessage Response)> Open(string url)
        {
            var response = await Send(HttpMethod.Get, url);
            // At most 10 hops, which bounds a redirect loop.
            for (var hops = 0; hops < 10; hops++)
            {
                var html = await response.Content.ReadAsStringAsync();
                var form = Regex.Match(html, "<form method=\"post\" action=\"([^\"]+)\">(.*)</form>");
                if (response.Headers.Location is { } location)
                {
                    url = new Uri(new Uri(url), location).ToString();
                    response = await Send(HttpMethod.Get, url);
                }
                else if (html.Contains("document.forms[0].submit()") && form.Success)
                {
                    url = WebUtility.HtmlDecode(form.Groups[1].Value);
                    // Collects each name and value pair of the form's inputs, with the values
                    // HTML-decoded.
                    var fields = Regex.Matches(form.Groups[2].Value, "name=\"(\\w+)\" value=\"([^\"]*)\"")
                        .ToDictionary(m => m.Groups[1].Value, m => WebUtility.HtmlDecode(m.Groups[2].Value));
                    response = await Send(HttpMethod.Post, url, new FormUrlEncodedContent(fields));
                }
                else break;
            }
            // The URL of the last request made, and its response.
            return (url, response);
        }
    }
}
