using System.Net;
using Dapper;
using DrabeVex.Application.Commands;
using DrabeVex.Domain;
using FeiShuApi;

namespace DrabeVex.Tests.Plugins;

/// <summary>
/// The FeiShu plug-in (DrabeVex.FeiShu.dll) as the program loads it, against the FeiShu stand-in.
/// </summary>
[Collection("program")]
public sealed class FeiShuPluginTests(ProgramFixture program) : PluginTestBase(program)
{
    private FeiShuData StandIn => Program.StandIns.FeiShu.Data;

    /// <summary>A FeiShu user of this test's own (in 交互组), whom the stand-in's sign-in signs in.</summary>
    private FeiShuUser SignsIn(string name)
    {
        var id = "fs-" + Guid.NewGuid().ToString("N")[..10];
        // The mobile is +86 followed by a number from 13000000000 to 13999999998, since NextInt64
        // excludes its upper bound; the e-mail is derived from the id, and every such user is in
        // department fd-11.
        var user = new FeiShuUser
        {
            UserId = id, Name = name, Mobile = "+86" + Random.Shared.NextInt64(13000000000, 13999999999), Email = id + "@feishu.example.test",
            AvatarUrl = "http://127.0.0.1/avatars/" + id + ".png", DepartmentIds = ["fd-11"]
        };
        StandIn.Users.Add(user);
        StandIn.SignInAs = id;
        return user;
    }

    /// <summary>
    /// Drops the +86 prefix: "+8613912345678" gives "13912345678", the form a local account's
    /// mobile takes here.
    /// </summary>
    private static string Local(FeiShuUser user) => user.Mobile[^11..];

    [Fact]
    public async Task Login_signs_in_the_user_whose_mobile_matches_binds_the_account_and_takes_the_avatar()
    {
        var fs = SignsIn("孙飞书");
        await NewUser("sun.fs", "孙飞书", mobile: Local(fs));
        var client = Program.Client();

        var callback = await SignInAtStandIn(await client.GetAsync("/api/feishu/login?returnUrl=%2Fwork"));
        Assert.StartsWith("/api/feishu/login-callback?", callback);
        var signedIn = await client.GetAsync(callback);

        // The callback signs in by the matching mobile, returns to the /work returnUrl and leaves
        // a binding; after that, /api/feishu/bind answers with a redirect.
        Assert.Equal("/work", signedIn.Headers.Location?.OriginalString);
        Assert.Equal("sun.fs", (await Binding(fs.UserId))?.UserId);
        Assert.Equal(HttpStatusCode.Redirect, (await client.GetAsync("/api/feishu/bind")).StatusCode);
        Assert.Equal(fs.AvatarUrl, await Eventually(() => Avatar("sun.fs"), a => a == fs.AvatarUrl));
    }

    [Fact]
    public async Task Bind_ties_the_signed_in_user_to_the_FeiShu_account_and_unbind_unties_it()
    {
        var fs = SignsIn("郑飞书");
        await NewUser("zheng.fs", "郑");
        var client = Program.Client();

        var callback = await SignInAtStandIn(await client.SendAsync(As("zheng.fs", HttpMethod.Get, "/api/feishu/bind")));
        var bound = await client.SendAsync(As("zheng.fs", HttpMethod.Get, callback));
        // Binding from a signed-in session returns to "/", because no returnUrl was given.
        Assert.Equal("/", bound.Headers.Location?.OriginalString);
        Assert.Equal("zheng.fs", (await Binding(fs.UserId))?.UserId);

        var unbound = await client.SendAsync(As("zheng.fs", HttpMethod.Post, "/api/feishu/unbind"));
        Assert.True(unbound.IsSuccessStatusCode, unbound.StatusCode.ToString());
        Assert.Null(await Binding(fs.UserId));
    }

    [Fact]
    public async Task Binding_one_user_by_mail_keeps_the_account_s_profile()
    {
        var fs = SignsIn("王飞书");
        await NewUser("wang.fs", "王飞书", email: fs.Email);
        await using (var db = Program.Db())
        {
            // Profile fields set before binding must be unchanged afterwards.
            await db.ExecuteAsync("update user_info set avatar = 'a.png', title = '主任', gender = '女' where user_id = 'wang.fs'");
        }
        await NewUser("admin1.fs", "管理员", role: "admin");

        var response = await Program.Client().SendAsync(As("admin1.fs", HttpMethod.Get, "/api/feishu/bind-users/wang.fs"));
        Assert.Equal(HttpStatusCode.OK, response.StatusCode);

        Assert.Equal("wang.fs", (await Eventually(() => Binding(fs.UserId), b => b != null))?.UserId);
        Assert.Equal([("a.png", "主任", "女")], await Query<(string, string, string)>("select avatar, title, gender from user_info where user_id = 'wang.fs'"));
    }

    [Fact]
    public async Task Binding_all_users_binds_each_unbound_user_that_FeiShu_knows()
    {
        var a = SignsIn("甲飞书");
        var b = SignsIn("乙飞书");
        // jia matches by mobile and yi by e-mail, so the single call covers both matching rules.
        await NewUser("jia.fs", "甲", mobile: Local(a));
        await NewUser("yi.fs", "乙", email: b.Email);
        await NewUser("admin2.fs", "管理员", role: "admin");

        var response = await Program.Client().SendAsync(As("admin2.fs", HttpMethod.Get, "/api/feishu/bind-all-users"));
        Assert.Equal(HttpStatusCode.OK, response.StatusCode);

        Assert.Equal("jia.fs", (await Eventually(() => Binding(a.UserId), x => x != null))?.UserId);
        Assert.Equal("yi.fs", (await Eventually(() => Binding(b.UserId), x => x != null))?.UserId);
    }

    [Fact]
    public async Task Sync_brings_the_departments_at_every_depth_binds_the_users_who_match_and_adds_no_account_past_the_licence()
    {
        await NewUser("admin3.fs", "管理员", role: "admin");
        await NewUser("li.mail.fs", "李", email: "li.feishu@example.test");
        await NewUser("zhao.mobile.fs", "赵", mobile: "13900000202");
        // The account count before syncing, compared at the end to show that the sync created no
        // account.
        var accounts = (await Query<int>("select count(*) from user_info")).Single();
        var client = Program.Client();

        Assert.Equal(HttpStatusCode.OK, (await client.SendAsync(As("admin3.fs", HttpMethod.Get, "/api/feishu/sync-orgs"))).StatusCode);
        var orgs = await Eventually(() => Query<(string, string, string)>(
            "select org_number, org_name, parent_org_number from organization_info where org_number in ('0', 'fd-10', 'fd-11') order by org_number"),
            o => o.Count() == 3);
        // Three levels of departments: the root "0" with no parent, fd-10 under it, and fd-11
        // under fd-10.
        Assert.Equal([("0", "飞书示例公司", null), ("fd-10", "设计部", "0"), ("fd-11", "交互组", "fd-10")], orgs);

        // The users who match by e-mail or mobile are bound to their accounts; the licence allows
        // no new account for the one who matches none.
        Assert.Equal(HttpStatusCode.OK, (await client.SendAsync(As("admin3.fs", HttpMethod.Get, "/api/feishu/sync-users"))).StatusCode);
        Assert.Equal("li.mail.fs", (await Eventually(() => Binding("fs-li"), b => b != null))?.UserId);
        Assert.Equal("zhao.mobile.fs", (await Eventually(() => Binding("fs-zhao"), b => b != null))?.UserId);

        // Again, to its end: the bindings stay, and no account is added.
        await Send(new SyncFeiShuUsersCommand());
        // Of the three ids, only the two matched users come back, ordered by id; fs-qian has no
        // binding row.
        Assert.Equal(["li.mail.fs", "zhao.mobile.fs"], await Query<string>(
            "select user_id from thrid_party_user where id in ('fs-li', 'fs-zhao', 'fs-qian') order by id"));
        Assert.Equal(accounts, (await Query<int>("select count(*) from user_info")).Single());
    }

    [Fact]
    public async Task A_todo_for_a_bound_user_is_sent_as_a_card_and_its_cancel_marks_the_card_done()
    {
        var fs = SignsIn("冯飞书");
        await NewUser("feng.fs", "冯飞书");
        // The FeiShu id is bound directly with a command instead of a sign-in, so that the to-do
        // can reach this user's card.
        await Send(new SyncThridPartyUserCommand { User = new ThridPartyUser { Id = fs.UserId, UserId = "feng.fs", Name = fs.Name, FromSource = "feishu" } });

        var todo = await TodoWaitsFor("feng.fs", "请审批: 冯的采购");
        var sent = await Eventually(() => Task.FromResult(StandIn.Messages.FirstOrDefault(m => m.ReceiveId == fs.UserId)), m => m != null);
        Assert.NotNull(sent);
        Assert.Equal(todo, sent.Uuid);
        Assert.Equal("请审批: 冯的采购", (string)sent.Card["elements"]![0]!["text"]!["content"]);
        // from%3Dfeishu is from=feishu URL-encoded inside the card.
        Assert.Contains("from%3Dfeishu", sent.Card.ToJsonString());
        // The CreateOA log row is marked done and records the card's message id.
        Assert.Equal(sent.MessageId, (await Eventually(() => OaLog("feishu", todo, OALogType.CreateOA), l => l?.IsDone == true))?.MessageId);

        await Send(new EliminateOATaskCommand("feng.fs", todo));
        var update = await Eventually(() => Task.FromResult(sent.Updates.FirstOrDefault()), u => u != null);
        // The cancel edits that same card: the first update's header title starts with 【已处理】, and
        // the ElinimateOA log row points at the same message.
        Assert.StartsWith("【已处理】", (string)update?["header"]!["title"]!["content"]);
        Assert.Equal(sent.MessageId, (await Eventually(() => OaLog("feishu", todo, OALogType.ElinimateOA), l => l?.IsDone == true))?.MessageId);
    }

    /// <summary>
    /// SingleOrDefault gives null when the user has no row.
    /// </summary>
    private async Task<string> Avatar(string userId) =>
        (await Query<string>("select avatar from user_info where user_id = @userId", new { userId })).SingleOrDefault();
}
