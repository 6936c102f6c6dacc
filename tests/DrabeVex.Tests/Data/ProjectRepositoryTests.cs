/*
 * Runs the project repository, the new-project actor and the project service against a database
 * fixture with no seed rows. Ids come from ProjectIdTree: MinSonOf gives the first child id of a
 * project, NextOf the next sibling, and LevelOf and AncestorsOf the level and ancestors an id
 * encodes. Each test builds its trees under its own Root(n), so the rows the tests share in the
 * fixture never meet.
 */
using DrabeVex.Actors;
using DrabeVex.Actors.Messages;
using DrabeVex.Data;
using DrabeVex.Repositories;
using DrabeVex.Services;
using NodaTime;
using NorvoRix.Actors;

namespace DrabeVex.Tests.Data;

public class ProjectRepositoryTests(ProjectRepositoryTests.Db db) : IClassFixture<ProjectRepositoryTests.Db>
{
    public class Db : DataFixture;

    private static readonly ProjectIdTree Tree = new();

    private IProjectRepository Repo => db.Get<IProjectRepository>();

    /// <summary>The n-th top-level id; the tests of this class take n up to 10.</summary>
    private static long Root(int n) => (100 + n) * Tree.MinSonOf(0);

    /// <summary>
    /// AncestorId is the first id AncestorsOf yields, or the id itself for a top project, the same
    /// as the actor writes in the first test. EndOn is today moved by endInDays.
    /// </summary>
    private async Task<Project> Add(long id, ProjectStatus status = ProjectStatus.Sent, ProjectShowStatus show = ProjectShowStatus.Normal,
        bool deleted = false, DateTime? completedOn = null, int endInDays = 0)
    {
        var project = new Project
        {
            Id = id, Puid = $"p{id}", IdLevel = Tree.LevelOf(id), AncestorId = Tree.AncestorsOf(id).FirstOrDefault(id),
            Status = status, ShowStatus = show, IsDeleted = deleted, CompletedOn = completedOn,
            EndOn = LocalDate.FromDateTime(DateTime.Today).PlusDays(endInDays),
        };
        await Repo.InsertAsync(project);
        return project;
    }

    /// <summary>
    /// Sorted so that the checks ignore the order the repository returns.
    /// </summary>
    private static long[] Ids(IEnumerable<Project> projects) => projects.Select(p => p.Id).Order().ToArray();

    /// <summary>
    /// A parent id of 0 asks for a top-level project. The id comes from the actor, and the test
    /// fails if the actor answers with an error.
    /// </summary>
    private async Task<long> New(long parentId)
    {
        var request = new NewProjectRequest { ParentId = parentId, Puid = ObjectId.NewId(), Title = $"under {parentId}", Status = ProjectStatus.Sent };
        var response = await db.Get<INorvoRixActorService>().RequestAsync<NewProjectActor, NewProjectResponse>(request);
        Assert.Null(response.Error);
        return response.Id;
    }

    [Fact]
    public async Task A_new_project_takes_the_next_id_of_its_level_under_its_parent()
    {
        // With Root(10) the highest top id so far, the next top project takes NextOf(Root(10)). A
        // first child takes MinSonOf of its parent, and each later child takes NextOf of the
        // sibling before it.
        await Add(Root(10));
        var a = await New(0);
        var a1 = await New(a);
        var a11 = await New(a1);
        var a2 = await New(a);
        var b = await New(0);

        Assert.Equal(new[] { Tree.NextOf(Root(10)), Tree.MinSonOf(a), Tree.MinSonOf(a1), Tree.NextOf(a1), Tree.NextOf(a) }, new[] { a, a1, a11, a2, b });
        var grandchild = await Repo.GetProjectAsync(a11);
        Assert.Equal((3, a), (grandchild.IdLevel, grandchild.AncestorId));
        var top = await Repo.GetProjectAsync(b);
        Assert.Equal((1, b), (top.IdLevel, top.AncestorId));
    }

    [Fact]
    public async Task Sub_projects_are_the_direct_children_that_were_sent_and_not_deleted()
    {
        var root = Root(1);
        var c1 = Tree.MinSonOf(root);
        var (c2, c3, c4) = (Tree.NextOf(c1), Tree.NextOf(Tree.NextOf(c1)), Tree.NextOf(Tree.NextOf(Tree.NextOf(c1))));
        var g = Tree.MinSonOf(c1);
        await Add(root);
        await Add(c1);
        await Add(c2, ProjectStatus.Created);
        await Add(c3, deleted: true);
        await Add(c4, show: ProjectShowStatus.Delay);
        await Add(g);
        // A child in another tree, which none of the queries below may return.
        await Add(Tree.MinSonOf(Root(2)));

        // By default only direct children that are sent and not deleted come back: c2 is only
        // Created and c3 is deleted. includeNotSent adds c2, a show status keeps only c4, and
        // onlySonLevel false adds the grandchild g.
        Assert.Equal(new[] { c1, c4 }, Ids(await Repo.GetSubProjectsAsync(root)));
        Assert.Equal(new[] { c1, c2, c4 }, Ids(await Repo.GetSubProjectsAsync(root, includeNotSent: true)));
        Assert.Equal(new[] { c4 }, Ids(await Repo.GetSubProjectsAsync(root, ProjectShowStatus.Delay)));
        Assert.Equal(new[] { c1, g, c4 }, Ids(await Repo.GetSubProjectsAsync(root, onlySonLevel: false)));
        // From any project of the tree, the whole tree from its top, the top included.
        Assert.Equal(new[] { root, c1, g, c4 }, Ids(await Repo.GetFullTreeProjectsAsync(g)));
    }

    [Fact]
    public async Task Descendant_checks_look_at_every_level_below_and_skip_deleted_projects()
    {
        var root = Root(3);
        var c1 = Tree.MinSonOf(root);
        var g1 = Tree.MinSonOf(c1);
        var g2 = Tree.NextOf(g1);
        await Add(root);
        // c1 is deleted, yet its children g1 and g2 still count below root.
        await Add(c1, deleted: true);
        await Add(g1, show: ProjectShowStatus.Completed, completedOn: new DateTime(2024, 3, 1));
        await Add(g2, show: ProjectShowStatus.Completed, completedOn: new DateTime(2024, 1, 1));

        Assert.True(await Repo.HasAnySubProjects(root, ProjectShowStatus.Delay, ProjectShowStatus.Completed));
        Assert.False(await Repo.HasAnySubProjects(root, ProjectShowStatus.Delay));
        // g1 was completed later than g2, so it is the latest; g2 has nothing below it.
        Assert.Equal(g1, (await Repo.GetLatestCompletedDescendantProject(root)).Id);
        Assert.Null(await Repo.GetLatestCompletedDescendantProject(g2));

        Assert.True(await Repo.DeleteProjectAsync(g1, "ann"));
        Assert.True(await Repo.DeleteProjectAsync(g2, "ann", isPhysicalDelete: true));
        // The physical delete removed g2's row, so a second delete finds nothing and returns
        // false.
        Assert.False(await Repo.DeleteProjectAsync(g2, "ann"));
        var deleted = await Repo.GetProjectAsync(g1);
        Assert.Equal((true, "ann"), (deleted.IsDeleted, deleted.ModifiedBy));
        // c1 and g1 are now deleted and g2 is gone, so root has no children left.
        Assert.False(await Repo.ExistProjectChildrenAsync(root));
        Assert.Null(await Repo.GetLatestCompletedDescendantProject(root));
    }

    [Fact]
    public async Task The_light_of_a_project_follows_its_sub_projects_schedules_and_dates()
    {
        var light = db.Get<IProjectService>();
        var late = await Add(Root(5), endInDays: -1);
        var onTime = await Add(Root(6), endInDays: 1);
        var parent = await Add(Root(7), endInDays: 1);
        await Add(Tree.MinSonOf(parent.Id), show: ProjectShowStatus.UnCompleted);
        // Completed today with an end date of yesterday, which gives DelayCompleted.
        var doneLate = await Add(Root(8), ProjectStatus.Completed, completedOn: DateTime.Today, endInDays: -1);

        Assert.Equal(ProjectShowStatus.UnCompleted, await light.ComputeProjectShowStausAsync(late.Puid));
        Assert.Equal(ProjectShowStatus.Normal, await light.ComputeProjectShowStausAsync(onTime.Puid));
        // Its own date is on time, but its UnCompleted child sets its status.
        Assert.Equal(ProjectShowStatus.UnCompleted, await light.ComputeProjectShowStausAsync(parent.Puid));
        Assert.Equal(ProjectShowStatus.DelayCompleted, await light.ComputeProjectShowStausAsync(doneLate.Puid));
        // The Project object supplies @Puid. A schedule row with these values turns the on-time
        // project UnCompleted.
        await db.Sql("insert into project_schedule (project_puid, status, show_status) values (@Puid, 20, 40)", onTime);
        Assert.Equal(ProjectShowStatus.UnCompleted, await light.ComputeProjectShowStausAsync(onTime.Puid));
    }
}
