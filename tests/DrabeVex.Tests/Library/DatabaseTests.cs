/*
 * Drops and rebuilds a test database with DbSetup, registers the infrastructure on it and creates
 * a note table by hand. It then runs the generic repository over that table: a single insert, a
 * batch insert and an update, followed by a plain Dapper read. Note maps to the table through its
 * Table and Key attributes.
 */
using Dapper;
using Dapper.Smoothie;
using DrabeVex.Database;
using DrabeVex.Repositories;
using Microsoft.Extensions.DependencyInjection;

namespace DrabeVex.Tests.Library;

public class DatabaseTests
{
    [Table("note")]
    public class Note
    {
        [Key]
        public long Id { get; set; }

        public string Title { get; set; }

        public DateTime CreatedOn { get; set; }
    }

    [Fact]
    public async Task DbSetup_creates_its_database_and_the_repository_writes_rows_and_reads_them_back()
    {
        TestSetup.DropDatabase("drabevex_test_repository");
        var config = TestSetup.Configuration("drabevex_test_repository");
        Assert.True(DbSetup.UseConfiguration(config).Upgrade());
        config.SetupInfrastructure();
        var provider = new ServiceCollection().AddSingleton(config).AddInfrastructure().BuildServiceProvider();
        var db = provider.GetRequiredService<IDbContext>();
        await db.GetConnection().ExecuteAsync("create table note (id bigserial primary key, title text, created_on timestamp)");
        var repository = provider.GetRequiredService<IRepository>();

        var first = new Note { Title = "first", CreatedOn = new DateTime(2024, 5, 1, 8, 30, 0) };
        await repository.InsertAsync(first);
        await repository.InsertAsync(new[] { new Note { Title = "second" }, new Note { Title = "third" } }.AsEnumerable());
        first.Title = "first, edited";
        // The edit reaches the first row only if the insert filled first.Id, the key the update
        // matches on.
        await repository.UpdateAsync(first);

        var notes = (await db.GetConnection().QueryAsync<Note>("select * from note order by id")).ToList();
        Assert.Equal(new[] { "first, edited", "second", "third" }, notes.Select(n => n.Title));
        // The timestamp column gives back the written time unchanged.
        Assert.Equal(new DateTime(2024, 5, 1, 8, 30, 0), notes[0].CreatedOn);
    }
}
