/*
 * Sets up two departments, their managers and a root project with one child through the
 * repositories. The tests then ask HelperRepository who is a stakeholder of a project, who may add
 * to it, change it or take a turned receipt, and who manages a user's or a project's org. The
 * fixture is shared by the class, so a test that changes the child puts it back.
 */
using DrabeVex.Data;
using DrabeVex.Domain;
using DrabeVex.Repositories;
using DrabeVex.Security;

namespace DrabeVex.Tests.Data;

/// <summary>
/// Who may see and act on a project: HelperRepository's checks over the scripts' SQL functions,
/// with the stakeholder rows that ProjectRepository writes.
/// </summary>
public class StakeholderTests(StakeholderTests.Db db) : IClassFixture<StakeholderTests.Db>
{
    /// <summary>
    /// Department d2 under d1, d1 managed by mgr and mgr2; boss works in d1, worker in d2; root (boss
    /// responsible, d1 accountable, viewers v1 and v2) has the child c (worker responsible, viewer v3).
    /// </summary>
    public class Db : DataFixture
    {
        public Db()
        {
            // The levels view is refreshed after the department rows go in, so that it holds d1
            // and d2.
            Sql("""
                insert into organization_info (org_number, type, org_status, org_name, parent_org_number)
                values ('d1', 1, 1, 'D1', null), ('d2', 1, 1, 'D2', 'd1');
                refresh materialized view mvw_organization_levels;
                insert into user_info (user_id, name, user_status, org_number, roles)
                values ('boss', 'Boss', 1, 'd1', '{}'), ('worker', 'Worker', 1, 'd2', '{}'), ('root', 'Root', 1, 'd1', '{admin}');
                """).Wait();
            // Each call is waited on, so an exception would fail the fixture; a manager already
            // present and a name given twice are both accepted.
            Get<IUserRepository>().InsertOrganizationManagersAsync(["mgr2"], "d1").Wait();
            Get<IUserRepository>().InsertOrganizationManagersAsync(["mgr", "mgr2", "mgr"], "d1").Wait();
            var repo = Get<IProjectRepository>();
            repo.InsertAsync(new Project { Id = Root, Puid = "r", IdLevel = 1, AncestorId = Root, PersonLiableId = "boss", AccountabilityUnitId = "d1" }).Wait();
            repo.InsertAsync(new Project { Id = Child, Puid = "c", ParentPuid = "r", IdLevel = 2, AncestorId = Root, PersonLiableId = "worker", ManageBy = "m" }).Wait();
            // Viewer lists may repeat a user within one call and across calls.
            repo.InsertUsersProjectsAsync(["v1", "v1"], "r", "boss").Wait();
            repo.InsertUsersProjectsAsync(["v1", "v2"], "r", "boss").Wait();
            repo.InsertUsersProjectsAsync(["v3"], "c", "boss").Wait();
        }
    }

    private static readonly ProjectIdTree Tree = new();
    /// <summary>
    /// The first top-level id and its first child: the ids the fixture inserts.
    /// </summary>
    private static readonly long Root = Tree.MinSonOf(0);
    private static readonly long Child = Tree.MinSonOf(Root);

    private IHelperRepository Helper => db.Get<IHelperRepository>();

    [Fact]
    public async Task Stakeholders_are_the_people_of_the_project_and_its_ancestors_its_viewers_and_its_orgs_managers()
    {
        // Only the child's stakeholder row is written here.
        await db.Get<IProjectRepository>().UpdateProjectStakeHoldersAsync(Child);

        // Besides the child's own people and viewer, the manager of d1, the admin user and the
        // user drabevex count as stakeholders.
        foreach (var user in new[] { "boss", "worker", "v3", "mgr", "root", "drabevex" })
        {
            Assert.True(await Helper.IsProjectStakeholder("c", user), user);
        }
        Assert.False(await Helper.IsProjectStakeholder("c", "stranger"));
        // A viewer of the parent is one of the parent only, whenever the child's row was written.
        Assert.False(await Helper.IsProjectStakeholder("c", "v2"));
        // The update above was run for the child only, and the root's check fails even for its
        // responsible person.
        Assert.False(await Helper.IsProjectStakeholder("r", "boss"));
        Assert.Equal(["c"], await Helper.CheckProjectPuidsOfUserStakeholderAsync("worker", ["c", "r"]));
        // Of the two ids, only the child counts v3, its own viewer.
        Assert.Equal([Child], await Helper.GetSecretProjectStakeholderIds("v3", Child, Root));
        // The root's list holds the child's viewer v3 as well as its own viewer v1.
        Assert.Superset(new HashSet<string> { "v1", "v3" }, (await Helper.GetProjectStakeholders(Root)).ToHashSet());

        // A second update rewrites the row from the project as it is now.
        await db.Sql("update project set person_liable_id = 'newbie' where puid = 'c'");
        await db.Get<IProjectRepository>().UpdateProjectStakeHoldersAsync(Child);
        Assert.True(await Helper.IsProjectStakeholder(Child, "newbie"));
        Assert.False(await Helper.IsProjectStakeholder(Child, "worker"));
        // Restores the child's responsible person for the other tests of the class.
        await db.Sql("update project set person_liable_id = 'worker' where puid = 'c'");
    }

    [Fact]
    public async Task For_search_the_top_projects_index_row_decides_with_the_orgs_and_groups_one_manages()
    {
        // The search row is written for the top project, and the check on the child reads it.
        await db.Sql("""
            insert into project_search (id, stakeholders, related_orgs, groups, categories)
            values (@Root, array_to_tsvector('{boss}'), array_to_tsvector('{d1}'), array_to_tsvector('{g1}'), ''::tsvector)
            """, new { Root });
        // Makes gm a manager of group g1, which the search row lists.
        await db.Get<IProjectRepository>().InsertProjectAttributeManagersAsync(["gm", "gm"], "g1", ProjectAttributeType.Group, "root");

        foreach (var user in new[] { "boss", "mgr", "gm" })
        {
            Assert.True(await Helper.IsProjectStakeholder(Child, user, forSearch: true), user);
        }
        // worker is responsible for the child but is not named in the top project's row.
        Assert.False(await Helper.IsProjectStakeholder(Child, "worker", forSearch: true));
    }

    [Fact]
    public async Task Powers_over_a_project_follow_its_people_roles_and_permissions()
    {
        // The child's responsible person may add under it but not change it, and the root's
        // responsible person may change it but not add.
        Assert.True(await Helper.HasProjectAddPower("c", "worker"));
        Assert.False(await Helper.HasProjectAddPower("c", "boss"));
        Assert.True(await Helper.HasProjectChangePower("c", "boss"));
        Assert.False(await Helper.HasProjectChangePower("c", "worker"));
        // mgr2 manages d1, which sits above worker's department d2 and is the root's accountable
        // unit.
        Assert.True(await Helper.IsOrgManagerOfUser("worker", "mgr2"));
        Assert.False(await Helper.IsOrgManagerOfUser("boss", "worker"));
        Assert.True(await Helper.IsOrgManagerOfProjectAccountabilityUnit("r", "mgr2"));
        Assert.True(await Helper.IsInRole("root"));
        Assert.False(await Helper.IsInRole("boss"));

        // Only the value with the 2048 bit set gives the five-level create power; 1 alone does
        // not.
        await db.Get<IUserRepository>().InsertPermissionsAsync([
            new UserPermission { UserId = "boss", Kind = PermissionKind.Project, Value = 2048 | 1 },
            new UserPermission { UserId = "worker", Kind = PermissionKind.Project, Value = 1 },
        ]);
        Assert.True(await Helper.HasFiveLevelProjectCreatePower("boss"));
        Assert.False(await Helper.HasFiveLevelProjectCreatePower("worker"));

        // Turning the child over to boss makes boss its current handler and gives boss the turn
        // power.
        await db.Sql("update project set is_turn_to_do = true, turn_to_do_person_liable_id = 'boss' where puid = 'c'");
        Assert.Equal("boss", await Helper.GetCurrentReceiptHandler("c"));
        Assert.True(await Helper.HasProjectReceiptTurnPower("c", "boss"));
    }
}
