/*
 * Sends user and organisation commands through app.Sender and checks the validation failures they
 * return, the exceptions they throw and the rows they leave in user_account, user_info and
 * organization_info. The class fixture's database is shared by all the tests, so each test uses
 * its own user and organisation ids. An organisation's full path is written after the add command
 * returns, so the test waits for it with app.Until. One test changes the shared configuration and
 * restores it in a finally block.
 */
using Dapper;
using DrabeVex.Application.Commands;
using DrabeVex.Application.Exceptions;
using DrabeVex.Application.Queries;
using DrabeVex.Database.Application;
using DrabeVex.Domain;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

namespace DrabeVex.Tests.Application;

public class UserOrgTests(AppFixture<UserOrgTests> app) : IClassFixture<AppFixture<UserOrgTests>>
{
    [Fact]
    public async Task A_user_with_a_bad_account_email_phone_and_organisation_is_refused()
    {
        // The name "x" is the only field that is not refused.
        var failures = await app.Refused(new AddUserCommand { UserId = "Bad Id", Name = "x", OrgNumber = "nowhere", OrgName = "n", Email = "not-mail", Mobile = "123" });

        // The failures are keyed by field name, and sorting them makes the check independent of
        // the order the rules ran in.
        Assert.Equal(new[] { "email", "mobile", "org_number", "user_id" }, failures.Keys.Order());
        // Checks the message text of the org_number failure, not only that the key is present.
        Assert.Contains("用户所在部门不存在", failures["org_number"]);
    }

    [Fact]
    public async Task An_organisation_whose_code_is_taken_or_whose_manager_is_unknown_is_refused()
    {
        await app.Sender.Send(new AddOrgCommand { OrgNumber = "taken", OrgName = "Taken" });

        // A taken code and an unknown manager are both reported in a single refusal.
        var failures = await app.Refused(new AddOrgCommand { OrgNumber = "taken", OrgName = "Again", ManagerUserId = "ghost" });

        Assert.Equal(new[] { "manager_user_id", "org_number" }, failures.Keys.Order());
    }

    [Fact]
    public async Task A_synced_user_gets_a_login_account_and_the_full_path_of_its_organisation()
    {
        await app.Sender.Send(new AddOrgCommand { OrgNumber = "hq", OrgName = "HQ" });
        // The parent is added first, because the child's path is built from the parent's.
        await app.Sender.Send(new AddOrgCommand { OrgNumber = "dev", OrgName = "Dev", ParentOrgNumber = "hq" });
        // The organisation actor builds the child's path from its parent's.
        Assert.Equal("HQ/Dev", await app.Until<string>("select org_full_path from organization_info where org_number = 'dev'", null, p => p == "HQ/Dev"));

        // The user is added only after the organisation's path exists.
        await app.Sender.Send(new UpsertUserCommand { UserId = "dave", Name = "Dave", OrgNumber = "dev", OrgName = "Dev", UserStatus = UserStatus.Normal });

        // The organisation query and the user query both report the full path.
        Assert.Equal("HQ/Dev", (await app.Sender.Send(new GetOrganizationQuery("dev"))).OrgFullPath);
        Assert.Equal("HQ/Dev", (await app.Sender.Send(new GetUserQuery("dave"))).OrgFullPath);
        await using var db = app.Db();
        Assert.Equal(1, await db.ExecuteScalarAsync<int>("select count(*) from user_account where user_id = 'dave'"));
    }

    [Fact]
    public async Task A_user_synced_by_x_api_gets_a_sign_in_account_and_one_who_leaves_is_resigned()
    {
        // With this option the resign event disables the account.
        var config = app.Services.GetRequiredService<IConfiguration>();
        // The IConfiguration instance is shared by the whole fixture, so the value is reset in the
        // finally block even when an assertion fails.
        config["SSO:DisableResignedUser"] = "true";
        try
        {
            // rita exists before the sync and sam does not, so both the existing-user case and the
            // new-user case are covered.
            await app.Users("rita");
            var sync = (string id) => app.Sender.Send(new SyncUserCommand { UserId = id, Name = id, OrgNumber = "root", OrgName = "Root", UserStatus = UserStatus.Disabled });

            Assert.True((await sync("sam")).Success);
            Assert.True((await sync("rita")).Success);

            await using var db = app.Db();
            // Both accounts end up disabled.
            Assert.Equal(new[] { ("rita", true), ("sam", true) },
                await db.QueryAsync<(string, bool)>("select user_id, is_disabled from user_account where user_id in ('rita', 'sam') order by user_id"));
        }
        finally
        {
            config["SSO:DisableResignedUser"] = null;
        }
    }

    [Fact]
    public async Task A_renamed_user_is_renamed_as_the_manager_of_the_organisation_they_manage()
    {
        await app.Users("mona");
        // The manager name is stored as "MONA", so the check below can only pass if the rename
        // rewrote it.
        await app.Sender.Send(new AddOrgCommand { OrgNumber = "legal", OrgName = "Legal", ManagerUserId = "mona", ManagerUserName = "MONA" });

        await app.Sender.Send(new UpdateUserCommand { UserId = "mona", Name = "Mona Lee", OrgNumber = "root", OrgName = "Root", UserStatus = UserStatus.Normal });

        await using var db = app.Db();
        Assert.Equal("Mona Lee", await db.ExecuteScalarAsync<string>("select manager_user_name from organization_info where org_number = 'legal'"));
    }

    [Fact]
    public async Task An_account_made_by_a_third_party_sync_records_where_its_third_party_id_comes_from()
    {
        // The two third-party fields must reach user_info under their own column names.
        await app.Sender.Send(new SyncThridPartyUserCommand { User = new ThridPartyUser { Id = "fs-nina", UserId = "nina", Name = "Nina", FromSource = "feishu" } });

        await using var db = app.Db();
        Assert.Equal(("fs-nina", "feishu"), await db.QuerySingleAsync<(string, string)>("select thrid_party_id, third_party_source from user_info where user_id = 'nina'"));
    }

    [Fact]
    public async Task An_active_user_is_not_added_while_the_licence_is_refused()
    {
        // The organisation exists, so the refusal cannot come from org_number.
        await app.Sender.Send(new AddOrgCommand { OrgNumber = "ops", OrgName = "Ops" });

        // The refusal comes as a PreconditionException rather than as validation failures.
        await Assert.ThrowsAsync<PreconditionException>(() => app.Sender.Send(new AddUserCommand { UserId = "erin", Name = "Erin", OrgNumber = "ops", OrgName = "Ops", UserStatus = UserStatus.Normal }));

        await using var db = app.Db();
        // The refused add leaves no user_info row behind.
        Assert.Equal(0, await db.ExecuteScalarAsync<int>("select count(*) from user_info where user_id = 'erin'"));
    }
}
