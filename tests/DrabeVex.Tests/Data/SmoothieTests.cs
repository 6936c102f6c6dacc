using Dapper.Smoothie;
using DrabeVex.Data;
using DrabeVex.Domain;
using DrabeVex.Repositories;

namespace DrabeVex.Tests.Data;

/// <summary>
/// The lambda shapes the program writes for the Dapper.Smoothie stand-in, run on the schema's tables.
/// </summary>
public class SmoothieTests(SmoothieTests.Db db) : IClassFixture<SmoothieTests.Db>
{
    public class Db : DataFixture
    {
        public Db()
        {
            var rows = new (ProjectStatus, ProjectShowStatus, bool, DateTime?, string)[]
            {
                (ProjectStatus.Sent, ProjectShowStatus.Normal, false, null, "a"),
                (ProjectStatus.Created, ProjectShowStatus.Delay, false, new DateTime(2024, 1, 1), "b"),
                (ProjectStatus.Sent, ProjectShowStatus.Completed, true, new DateTime(2024, 2, 1), null),
                (ProjectStatus.Received, ProjectShowStatus.Completed, false, new DateTime(2024, 3, 1), "a"),
                (ProjectStatus.Sent, ProjectShowStatus.Delay, false, null, "c"),
            };
            var projects = rows.Select((r, i) => new Project
            {
                Id = i + 1, Puid = $"p{i + 1}", IdLevel = 1, Status = r.Item1, ShowStatus = r.Item2, IsDeleted = r.Item3,
                CompletedOn = r.Item4, PersonLiableId = r.Item5,
            });
            Get<IProjectRepository>().InsertAsync(projects).Wait();
        }
    }

    private async Task<long[]> Ids(Func<System.Data.IDbConnection, DbSet<Project>> query)
    {
        using var conn = db.Conn();
        return (await query(conn).QueryAsync()).Select(p => p.Id).Order().ToArray();
    }

    [Fact]
    public async Task Enums_bools_and_nulls_translate_to_their_columns()
    {
        var show = ProjectShowStatus.Delay;
        Assert.Equal(new long[] { 1, 5 }, await Ids(c => c.Where<Project>(w => w.Status == ProjectStatus.Sent && !w.IsDeleted)));
        Assert.Equal(new long[] { 3 }, await Ids(c => c.Where<Project>(w => w.IsDeleted)));
        Assert.Equal(new long[] { 2, 5 }, await Ids(c => c.Where<Project>(w => w.ShowStatus == show)));
        Assert.Equal(new long[] { 4 }, await Ids(c => c.Where<Project>(w => (int)w.Status > (int)ProjectStatus.Sent)));
        Assert.Equal(new long[] { 3 }, await Ids(c => c.Where<Project>(w => w.CompletedOn != null && w.PersonLiableId == null)));
    }

    [Fact]
    public async Task Contains_on_a_list_becomes_any()
    {
        string[] people = ["a", "c"];
        var ids = new List<long> { 2, 3 };
        ProjectShowStatus[] shows = [ProjectShowStatus.Completed];
        Assert.Equal(new long[] { 1, 4, 5 }, await Ids(c => c.Where<Project>(w => people.Contains(w.PersonLiableId))));
        Assert.Equal(new long[] { 2, 3 }, await Ids(c => c.Where<Project>(w => ids.Contains(w.Id))));
        Assert.Equal(new long[] { 3, 4 }, await Ids(c => c.Where<Project>(w => shows.Contains(w.ShowStatus))));
        Assert.Empty(await Ids(c => c.Where<Project>(w => Array.Empty<string>().Contains(w.Puid))));
    }

    [Fact]
    public async Task Or_joins_the_whole_condition_built_before_it()
    {
        Assert.Equal(new long[] { 1, 2, 5 }, await Ids(c => c.Where<Project>(w => w.Status == ProjectStatus.Sent).And(w => !w.IsDeleted).Or(w => w.Id == 2)));
    }

    [Fact]
    public async Task Ordering_paging_counting_and_existence()
    {
        using var conn = db.Conn();
        var all = conn.Where<Project>(w => w.Id > 0);

        var page = await all.OrderByDescing(o => o.Id).Limit(2, 1).QueryAsync();
        var sorted = await all.OrderBy(o => o.Status).OrderByDescing(o => o.Id).QueryAsync();

        Assert.Equal([4, 3], page.Select(p => p.Id));
        Assert.Equal([2, 5, 3, 1, 4], sorted.Select(p => p.Id));
        Assert.Equal(3, await all.And(w => w.CompletedOn != null).CountAsync());
        Assert.False(await all.And(w => w.Puid == "none").ExistsAsync());
    }

    [Fact]
    public async Task Set_updates_the_matching_rows_and_IfNotExists_inserts_once()
    {
        using var conn = db.Conn();
        var link = new JumpUrl { Id = "j1", TargetUrl = "/first", CreatedOn = DateTime.Now };

        Assert.True(await conn.IfNotExists<JumpUrl>(u => u.Id == link.Id).InsertAsync(link));
        Assert.False(await conn.IfNotExists<JumpUrl>(u => u.Id == link.Id).InsertAsync(new JumpUrl { Id = "j1", TargetUrl = "/second" }));
        Assert.Equal(1, await conn.Where<JumpUrl>(u => u.Id == "j1").Set(u => u.ViewCount, 5).Set(u => u.Remark, "seen").UpdateAsync());

        var stored = await conn.GetAsync<JumpUrl>("j1");
        Assert.Equal(("/first", 5, "seen"), (stored.TargetUrl, stored.ViewCount, stored.Remark));
    }
}
