using Dapper;
using DrabeVex.Jobs;
using IdmApi;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

namespace DrabeVex.Tests.Web;

/// <summary>
/// The user and organisation sync jobs against the IDM stand-in, which sends its organisations and
/// users to the program's /x-api/organizations and /x-api/users with the jobs' trusted headers.
/// </summary>
[Collection("program")]
public sealed class IdmSyncTests(ProgramFixture program)
{
    [Fact]
    public async Task The_sync_jobs_bring_the_IDM_s_organisations_and_users_in_as_far_as_the_licence_lets()
    {
        _ = program.Services;
        await using var idm = await IdmApiServer.StartAsync(IdmData.Default(), program.Client());
        var config = new ConfigurationBuilder().AddInMemoryCollection(new Dictionary<string, string>
        {
            ["IDM:UserSyncUrl"] = idm.Url + "/users", ["IDM:OrgSyncUrl"] = idm.Url + "/organizations",
        }).Build();

        // The jobs run on a program whose setup is done (before it, /x-api leads to /setup).
        (await program.SetupClient().PutAsync("/api/setup/step-done", null)).EnsureSuccessStatusCode();
        try
        {
            await Task.Run(() => ActivatorUtilities.CreateInstance<RefreshOrgsJob>(program.Services, config).Execute());
            await Task.Run(() => ActivatorUtilities.CreateInstance<RefreshUsersJob>(program.Services, config).Execute());

            await using var db = program.Db();
            Assert.Equal([("idm-1", "艾迪姆集团", null), ("idm-11", "财务部", "idm-1"), ("idm-12", "人事部", "idm-1")],
                await db.QueryAsync<(string, string, string)>("select org_number, org_name, parent_org_number from organization_info where org_number like 'idm-%' order by org_number"));
            // The resigned users come in, in their organisations; the licence's user count refuses
            // the active one.
            Assert.Equal([("idm_he", "财务部", 0), ("idm_lin", "人事部", 0)],
                await db.QueryAsync<(string, string, int)>("select user_id, org_name, user_status from user_info where user_id in ('idm_chen', 'idm_lin', 'idm_he') order by user_id"));
            var sends = idm.Data.Sends.ToList();
            Assert.Equal(6, sends.Count);
            Assert.All(sends, s => Assert.Equal(200, s.Status));
            Assert.Contains("用户数量已达上限", sends.Single(s => (string)s.Sent["user_id"] == "idm_chen").Answer);
        }
        finally
        {
            SystemSetup.IsSytemSetupCompleted = false;
        }
    }
}
