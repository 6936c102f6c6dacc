/*
 * Drives the program through its own HTTP pipeline. A child process started with one bad setting
 * must land on the setup error page. The shared fixture program must create its database, step
 * through setup, refuse licences and sign users in and out. Every test here that marks setup done,
 * through step-done or the static SystemSetup.IsSytemSetupCompleted flag, sets the flag back to
 * false in a finally block. The flag is shared by the whole program collection, and the other
 * tests expect setup not to be done.
 */
using System.Diagnostics;
using System.Net;
using System.Net.Http.Json;
using Dapper;
using DrabeVex.Domain;

namespace DrabeVex.Tests.Web;

/// <summary>
/// The program's start, its system setup, the licence check and signing in, through its own
/// pipeline (before setup is done, as the program lets an installer in).
/// </summary>
[Collection("program")]
public class StartAndSetupTests(ProgramFixture program)
{
    /// <summary>
    /// Each case starts a separate program process with exactly one setting made bad, because the
    /// fixture's program is already configured and running and cannot be restarted with other
    /// settings.
    /// </summary>
    [Theory]
    [InlineData("WebHost", "", "WebHost: 请设置 WebHost 系统域名配置")]
    [InlineData("ConnectionStrings__Redis", "127.0.0.1:1,connectTimeout=1000", "Redis: It was not possible to connect")]
    [InlineData("ConnectionStrings__RabbitMQ", "host=127.0.0.1;port=1", "RabbitMQ: None of the specified endpoints were reachable")]
    public async Task Without_WebHost_or_with_a_server_unreachable_the_program_starts_on_the_setup_error_path_and_its_page_opens(
        string setting, string value, string printed)
    {
        // The port falls in 5300 to 5799, so WebHost and --urls agree on an address the child can
        // listen on.
        var port = 5300 + Random.Shared.Next(500);
        var start = new ProcessStartInfo("dotnet", $"{typeof(Program).Assembly.Location} --urls http://127.0.0.1:{port}")
        {
            RedirectStandardOutput = true,
            Environment =
            {
                ["WebHost"] = $"http://127.0.0.1:{port}",
                ["ConnectionStrings__Default"] = TestSetup.ConnectionString("drabevex_test_noweb"),
                [setting] = value,
            },
        };
        using var process = Process.Start(start)!;
        try
        {
            var output = new List<string>();
            // Collects every line printed before "Now listening", which is where the setup errors
            // appear. The loop also ends if the output closes first (ReadLineAsync returns null),
            // so a child that dies does not hang the test.
            while (await process.StandardOutput.ReadLineAsync() is { } line && !line.Contains("Now listening"))
            {
                output.Add(line);
            }
            // Redirects are not followed, so the first response's Location header shows where the
            // program sends a page request.
            using var http = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false });
            var response = await http.GetAsync($"http://127.0.0.1:{port}/");
            var errorPage = await http.GetAsync($"http://127.0.0.1:{port}/setup-error");

            // The printed line starts with the failing setting's name, such as "Redis: ", followed
            // by its error message.
            Assert.Contains(output, l => l.StartsWith(printed));
            Assert.Equal("/setup-error", response.Headers.Location?.OriginalString);
            Assert.Equal(HttpStatusCode.OK, errorPage.StatusCode);
            Assert.Contains("系统未正确设置", await errorPage.Content.ReadAsStringAsync());
        }
        finally
        {
            // Kill(true) ends the whole process tree, and runs even when an assertion fails, so no
            // child keeps its port.
            process.Kill(true);
        }
    }

    /// <summary>
    /// The fixture's first client request starts the program, which creates the database that the
    /// fixture dropped beforehand and runs its upgrade scripts.
    /// </summary>
    [Fact]
    public async Task With_its_settings_the_program_creates_and_upgrades_its_database_and_sends_pages_to_setup()
    {
        var response = await program.Client().GetAsync("/");

        await using var db = program.Db();
        // Rows in schemaversions show that at least one upgrade script ran.
        Assert.True(await db.ExecuteScalarAsync<int>("select count(*) from schemaversions") > 0);
        // Setup is not done yet, so the root page redirects to /setup rather than to the error
        // page.
        Assert.Equal("/setup", response.Headers.Location?.OriginalString);
    }

    [Fact]
    public async Task Setup_creates_the_admin_steps_on_and_refuses_a_bad_admin()
    {
        // The setup account holds the admin role, which setup-admin and the step endpoints need.
        var installer = program.SetupClient();

        // The user id has a space, the name is empty and the password is one character, so
        // validation answers 400 naming UserId.
        var bad = await installer.PostAsJsonAsync("/api/users/account/setup-admin",
            new { user_id = "Bad Id", user_name = "", password = "1", org_number = "hq", org_name = "总部" });
        var created = await installer.PostAsJsonAsync("/api/users/account/setup-admin",
            new { user_id = "setupadmin", user_name = "管理员", password = "Passw0rd!", org_number = "hq", org_name = "总部" });
        // The step is read before and after step-next, because earlier tests may already have
        // moved it and only the difference of one is fixed.
        var before = await installer.GetFromJsonAsync<ConfigInfo>("/api/setup/step");
        (await installer.PutAsync("/api/setup/step-next", null)).EnsureSuccessStatusCode();
        var after = await installer.GetFromJsonAsync<ConfigInfo>("/api/setup/step");

        Assert.Equal(HttpStatusCode.BadRequest, bad.StatusCode);
        Assert.Contains("UserId", await bad.Content.ReadAsStringAsync());
        created.EnsureSuccessStatusCode();
        await using var db = program.Db();
        // An admin created at setup gets both roles, in this order.
        Assert.Equal(new[] { "staff", "admin" }, await db.QueryFirstAsync<string[]>("select roles from user_info where user_id = 'setupadmin'"));
        Assert.Equal(before.GetSystemSteps().CurrentStep + 1, after.GetSystemSteps().CurrentStep);
    }

    [Fact]
    public async Task The_licence_check_refuses_any_licence_and_blocks_writes_once_setup_is_done()
    {
        var installer = program.SetupClient();
        // A fresh multipart content is built for each request, holding the bytes as a file part
        // named "file".
        var file = () => new MultipartFormDataContent { { new ByteArrayContent("any licence"u8.ToArray()), "file", "app.lic" } };

        var checkedLicence = await installer.PostAsync("/api/setup/check-license", file());
        var uploaded = await installer.PostAsync("/api/setup/license", file());
        (await installer.PutAsync("/api/setup/step-done", null)).EnsureSuccessStatusCode();
        try
        {
            var write = await installer.PostAsJsonAsync("/api/organizations", new { org_number = "dev", org_name = "研发部" });
            var read = await installer.GetAsync("/api/organizations");
            var version = await installer.GetStringAsync("/_version");

            // The check and the upload both refuse the arbitrary bytes with 412.
            Assert.Equal(HttpStatusCode.PreconditionFailed, checkedLicence.StatusCode);
            Assert.Equal(HttpStatusCode.PreconditionFailed, uploaded.StatusCode);
            // With setup done and no accepted licence, writes are refused with 412 while reads
            // still answer 200.
            Assert.Equal(HttpStatusCode.PreconditionFailed, write.StatusCode);
            Assert.Equal(HttpStatusCode.OK, read.StatusCode);
            Assert.StartsWith("1.0.0", version);
        }
        finally
        {
            SystemSetup.IsSytemSetupCompleted = false;
        }
    }

    /// <summary>
    /// Uses the cookie-keeping client from the fixture, so the sign-in cookie carries across the
    /// requests below until /logout.
    /// </summary>
    [Fact]
    public async Task Once_setup_is_done_a_user_signs_in_with_the_password_and_out_and_a_wrong_password_is_refused()
    {
        var installer = program.SetupClient();
        await installer.PostAsJsonAsync("/api/users/account/setup-admin",
            new { user_id = "signin", user_name = "签到", password = "Passw0rd!", org_number = "hq", org_name = "总部" });
        (await installer.PutAsync("/api/setup/step-done", null)).EnsureSuccessStatusCode();
        try
        {
            var user = program.Client();
            var form = (string password) => new FormUrlEncodedContent(new Dictionary<string, string> { ["account"] = "signin", ["password"] = password });

            // Once setup is done, /setup sends users to the root with an empty body.
            var setupPage = await user.GetAsync("/setup");
            var wrong = await user.PostAsync("/login", form("nope"));
            var anonymous = await user.GetAsync("/api/auth/claims");
            var signedIn = await user.PostAsync("/login", form("Passw0rd!"));
            var claims = await user.GetStringAsync("/api/auth/claims");
            // Answers 200 because setup-admin gave this user the admin role.
            var adminOnly = await user.GetAsync("/api/setup/step");
            await user.GetAsync("/logout");
            var signedOut = await user.GetAsync("/api/auth/claims");

            Assert.Equal("/", setupPage.Headers.Location?.OriginalString);
            Assert.Empty(await setupPage.Content.ReadAsStringAsync());
            Assert.Contains("账号或密码不正确", await wrong.Content.ReadAsStringAsync());
            Assert.Equal(HttpStatusCode.Unauthorized, anonymous.StatusCode);
            Assert.Equal(HttpStatusCode.Redirect, signedIn.StatusCode);
            Assert.Contains("nameidentifier: signin", claims);
            Assert.Equal(HttpStatusCode.OK, adminOnly.StatusCode);
            Assert.Equal(HttpStatusCode.Unauthorized, signedOut.StatusCode);
        }
        finally
        {
            SystemSetup.IsSytemSetupCompleted = false;
        }
    }

    /// <summary>
    /// Only the sign-in needs setup done. The later requests run with setup not done, so the
    /// licence check does not refuse the write.
    /// </summary>
    [Fact]
    public async Task A_disabled_users_cookie_is_signed_out_and_their_request_does_not_run()
    {
        var installer = program.SetupClient();
        await installer.PostAsJsonAsync("/api/users/account/setup-admin",
            new { user_id = "leaver", user_name = "离开", password = "Passw0rd!", org_number = "hq", org_name = "总部" });
        var user = program.Client();
        // The sign-in page opens once setup is done; the API calls below run before it, as writes pass then.
        SystemSetup.IsSytemSetupCompleted = true;
        try
        {
            // The login's answer is not checked here; the 200 on the next request shows the cookie
            // was issued.
            await user.PostAsync("/login", new FormUrlEncodedContent(new Dictionary<string, string> { ["account"] = "leaver", ["password"] = "Passw0rd!" }));
        }
        finally
        {
            SystemSetup.IsSytemSetupCompleted = false;
        }
        var before = await user.GetAsync("/api/users/current");
        (await installer.PutAsJsonAsync("/api/users/disable-users", new { disabled = true, user_ids = new[] { "leaver" } })).EnsureSuccessStatusCode();

        // The disabled user's write is answered with a redirect to /login and is not run, as the
        // null avatar below shows.
        var disabled = await user.PutAsJsonAsync("/api/users/update-avatar", new { user_id = "leaver", avatar = "/api/files/new-face" });
        // The cookie was signed out on the previous request, so this read is anonymous and gets
        // 401.
        var after = await user.GetAsync("/api/users/current");

        Assert.Equal(HttpStatusCode.OK, before.StatusCode);
        Assert.Equal(HttpStatusCode.Redirect, disabled.StatusCode);
        Assert.StartsWith("/login", disabled.Headers.Location?.OriginalString);
        Assert.Equal(HttpStatusCode.Unauthorized, after.StatusCode);
        await using var db = program.Db();
        Assert.Null(await db.ExecuteScalarAsync<string>("select avatar from user_info where user_id = 'leaver'"));
    }
}
