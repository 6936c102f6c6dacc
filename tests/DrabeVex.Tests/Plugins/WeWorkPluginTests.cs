using System.Net;
using DrabeVex.Application.Commands;
using DrabeVex.Domain;
using WeWorkApi;

namespace DrabeVex.Tests.Plugins;

/// <summary>
/// The WeWork plug-in (DrabeVex.WeWork.dll) as the program loads it, against the WeWork stand-in.
/// </summary>
[Collection("program")]
public sealed class WeWorkPluginTests(ProgramFixture program) : PluginTestBase(program)
{
    private WeWorkData StandIn => Program.StandIns.WeWork.Data;

    /// <summary>A WeWork user of this test's own (in 研发部), whom the stand-in's sign-in signs in.</summary>
    private WeWorkUser SignsIn(string name)
    {
        // For example, "ww-" and the first ten hex digits of a new Guid give an id like
        // "ww-3f2a9c0b1d", unique per call.
        var id = "ww-" + Guid.NewGuid().ToString("N")[..10];
        // The business mail is built from the id, so it is unique too; the login test matches the
        // program account by exactly this address.
        var user = new WeWorkUser { Userid = id, Name = name, BizMail = id + "@weiwoke.example.test", Department = [2] };
        StandIn.Users.Add(user);
        // The last call wins, so a test calls this once before it starts a sign-in round trip.
        StandIn.SignInAs = id;
        return user;
    }

    [Fact]
    public async Task Login_signs_in_the_user_whose_mail_matches_and_binds_the_account()
    {
        var ww = SignsIn("孙企微");
        await NewUser("sun.ww", "孙企微", email: ww.BizMail);
        var client = Program.Client();

        // returnUrl is "/work" URL-encoded; the callback's redirect back to it is checked below.
        var callback = await SignInAtStandIn(await client.GetAsync("/api/wework/login?returnUrl=%2Fwork"));
        Assert.StartsWith("/api/wework/login-callback?", callback);
        // The callback goes through the same cookie-keeping client, which then holds the sign-in
        // cookie that the last check relies on.
        var signedIn = await client.GetAsync(callback);

        Assert.Equal("/work", signedIn.Headers.Location?.OriginalString);
        Assert.Equal("sun.ww", (await Binding(ww.Userid))?.UserId);
        // Signed in by the cookie: the bind page, for signed-in users only, sends on to the sign-in.
        Assert.Equal(HttpStatusCode.Redirect, (await client.GetAsync("/api/wework/bind")).StatusCode);
    }

    [Fact]
    public async Task Login_of_a_WeWork_user_without_a_direct_leader_signs_in()
    {
        var ww = SignsIn("钱企微");
        // The case under test is a WeWork user record with no leader at all.
        ww.DirectLeader = null;
        await NewUser("qian.ww", "钱企微", email: ww.BizMail);
        var client = Program.Client();

        var signedIn = await client.GetAsync(await SignInAtStandIn(await client.GetAsync("/api/wework/login?returnUrl=%2Fwork")));

        Assert.Equal("/work", signedIn.Headers.Location?.OriginalString);
        Assert.Equal("qian.ww", (await Binding(ww.Userid))?.UserId);
    }

    [Fact]
    public async Task Login_of_a_WeWork_user_no_program_user_matches_shows_why_it_failed()
    {
        // No NewUser call, so no program account has this user's mail and the callback has nothing
        // to match.
        SignsIn("无名企微");
        var client = Program.Client();

        var failed = await client.GetAsync(await SignInAtStandIn(await client.GetAsync("/api/wework/login")));

        // The failure is not a redirect but a 200 page that carries the message checked next.
        Assert.Equal(HttpStatusCode.OK, failed.StatusCode);
        Assert.Contains("请先使用账号密码登录", await failed.Content.ReadAsStringAsync());
    }

    [Fact]
    public async Task Bind_ties_the_signed_in_user_to_the_WeWork_account_and_unbind_unties_it()
    {
        var ww = SignsIn("郑企微");
        // The account's name differs from the WeWork one and it has no e-mail, so the binding can
        // only come from the signed-in account.
        await NewUser("zheng.ww", "郑");
        var client = Program.Client();

        var callback = await SignInAtStandIn(await client.SendAsync(As("zheng.ww", HttpMethod.Get, "/api/wework/bind?returnUrl=%2Fme")));
        // Header sign-in holds per request, so the callback is also sent with the user's trusted
        // headers.
        var bound = await client.SendAsync(As("zheng.ww", HttpMethod.Get, callback));
        Assert.Equal("/me", bound.Headers.Location?.OriginalString);
        Assert.Equal("zheng.ww", (await Binding(ww.Userid))?.UserId);

        var unbound = await client.SendAsync(As("zheng.ww", HttpMethod.Post, "/api/wework/unbind"));
        Assert.True(unbound.IsSuccessStatusCode, unbound.StatusCode.ToString());
        Assert.Null(await Binding(ww.Userid));
    }

    [Fact]
    public async Task Sync_brings_the_departments_in_keeps_the_bound_users_accounts_and_adds_no_account_past_the_licence()
    {
        await NewUser("admin.ww", "管理员", role: "admin");
        await NewUser("wu.ww", "吴");
        // Binds ww-wu to wu.ww before the sync, so the sync meets an already bound user.
        await Send(new SyncThridPartyUserCommand { User = new ThridPartyUser { Id = "ww-wu", UserId = "wu.ww", Name = "吴", FromSource = "wework" } });
        // The count before the sync, compared at the end to show that the sync added no account.
        var accounts = (await Query<int>("select count(*) from user_info")).Single();
        var client = Program.Client();

        // The route answers at once and the organisations appear later, hence the polling.
        Assert.Equal(HttpStatusCode.OK, (await client.SendAsync(As("admin.ww", HttpMethod.Get, "/api/wework/sync-orgs"))).StatusCode);
        var orgs = await Eventually(() => Query<(string, string, string)>(
            "select org_number, org_name, parent_org_number from organization_info where org_number in ('1', '2') order by org_number"), o => o.Count() == 2);
        Assert.Equal([("1", "韦沃克科技", null), ("2", "研发部", "1")], orgs);

        // The bound user's account takes the WeWork name; WeWork's list gives no e-mail or mobile
        // to match the others by, and the licence allows no new account.
        Assert.Equal(HttpStatusCode.OK, (await client.SendAsync(As("admin.ww", HttpMethod.Get, "/api/wework/sync-users"))).StatusCode);
        Assert.Equal("吴企微", await Eventually(async () => (await Query<string>("select name from user_info where user_id = 'wu.ww'")).Single(), n => n == "吴企微"));
        // Send awaits this handler in the test's process, so the checks below follow a finished
        // sync.
        await Send(new SyncWeWorkUsersCommand());
        Assert.Equal("wu.ww", (await Binding("ww-wu"))?.UserId);
        Assert.Null(await Binding("ww-zhou"));
        Assert.Equal(accounts, (await Query<int>("select count(*) from user_info")).Single());
    }

    [Fact]
    public async Task A_todo_for_a_bound_user_is_sent_as_a_card_and_its_cancel_is_logged()
    {
        var ww = SignsIn("冯企微");
        await NewUser("feng.ww", "冯企微");
        await Send(new SyncThridPartyUserCommand { User = new ThridPartyUser { Id = ww.Userid, UserId = "feng.ww", Name = ww.Name, FromSource = "wework" } });

        var todo = await TodoWaitsFor("feng.ww", "请审批: 冯的报销");
        // Eventually hands back its last value after 30 s, which may be null, so the next line
        // checks it.
        var sent = await Eventually(() => Task.FromResult(StandIn.Messages.FirstOrDefault(m => m.ToUser.Contains(ww.Userid))), m => m != null);
        Assert.NotNull(sent);
        Assert.Equal("请审批: 冯的报销", sent.Description);
        Assert.StartsWith("http://localhost/", sent.Url);
        Assert.Contains("from=wework", sent.Url);
        var log = await Eventually(() => OaLog("wework", todo, OALogType.CreateOA), l => l?.IsDone == true);
        Assert.Equal(sent.Msgid, log?.MessageId);

        await Send(new EliminateOATaskCommand("feng.ww", todo));
        var cancel = await Eventually(() => OaLog("wework", todo, OALogType.ElinimateOA), l => l?.IsDone == true);
        Assert.Equal(sent.Msgid, cancel?.MessageId);
    }
}
