/*
 * Runs the program's actors through IActorService, taken from the container that AppFixture builds
 * once for this class over its own database. One test draws two audit codes of the same type and
 * expects consecutive counters under the current month. Another stores a form, submits it and
 * reads its status back, then submits an id that was never stored. The last writes two events
 * under one actor id and reads them back in order.
 */
using Dapper;
using Dapper.Smoothie;
using DrabeVex.Actors;
using DrabeVex.Application.Commands;
using DrabeVex.Application.Exceptions;
using DrabeVex.Data;
using DrabeVex.Domain;
using Microsoft.Extensions.DependencyInjection;
using NorvoRix.Actors;

namespace DrabeVex.Tests.Application;

/// <summary>The program's actors, through IActorService as its handlers call them.</summary>
public class ActorTests(AppFixture<ActorTests> app) : IClassFixture<AppFixture<ActorTests>>
{
    private IActorService Actors => app.Services.GetRequiredService<IActorService>();

    [Fact]
    public async Task The_code_actor_numbers_the_forms_of_a_type_within_the_month()
    {
        var month = DateTime.Now.ToString("yyyyMM");

        var first = await Actors.NewAuditCode(AuditType.ProjectChange);
        var second = await Actors.NewAuditCode(AuditType.ProjectChange);

        // Each code is the ProjectChange prefix, then the month as yyyyMM, then a five-digit
        // counter. The counters 00001 and 00002 hold only while no ProjectChange code has been
        // drawn earlier this month in this class's database.
        Assert.Equal(($"XMBG{month}00001", $"XMBG{month}00002"), (first, second));
    }

    [Fact]
    public async Task The_submit_actor_submits_a_stored_form_and_hands_back_the_failure_of_an_unknown_one()
    {
        // ann submits the form and is its responsible person; ben is the only handler of the check
        // step. Both are made as users under root first.
        await app.Users("ann", "ben");
        var flow = new WorkflowSteps
        {
            Steps = new List<WorkflowStep>
            {
                new() { Name = "start", Type = WorkflowStepType.Start },
                new() { Name = "check", Rank = 1, Persons = { new HandlerPerson { UserId = "ben", Name = "BEN" } } },
                new() { Name = "end", Type = WorkflowStepType.End, Rank = 2 },
            }
        };
        var form = AuditInfo.Create("a-1", "ann", DateTime.Now, AuditType.ProjectChange);
        form.Title = "Change";
        form.ResponsiblePerson = "ann";
        form.Flow = flow;
        await using (var db = app.Db()) await db.InsertAsync(form);

        var submit = new SubmitCommand { Id = "a-1", AuditType = AuditType.ProjectChange, Title = "Change", UserId = "ann", Flow = flow, Data = new WorkflowData() };
        submit.EnableUpdateMode();
        await Actors.SubmitAsync(submit);

        await using (var db = app.Db()) Assert.Equal(AuditStatus.Reviewing, await db.ExecuteScalarAsync<AuditStatus>("select status from audit_info where id = 'a-1'"));
        var unknown = new SubmitCommand { Id = "a-none", AuditType = AuditType.ProjectChange, Title = "None", UserId = "ann", Flow = flow, Data = new WorkflowData() };
        // Both commands are put in the same update mode, so whether a row with the id was stored
        // is the only difference between the Reviewing status and the NotFoundException.
        unknown.EnableUpdateMode();
        await Assert.ThrowsAsync<NotFoundException>(() => Actors.SubmitAsync(unknown));
    }

    [Fact]
    public async Task The_event_store_gives_an_actors_events_back_oldest_first()
    {
        var store = app.Services.GetRequiredService<IActorProvider>();
        await store.PersistEventAsync("DrabeVex_replay_order", 0, "first");
        await store.PersistEventAsync("DrabeVex_replay_order", 1, "second");

        var read = new List<object>();
        // Reads sequence numbers 0 through long.MaxValue and hands each event to read.Add. The
        // value returned is the last sequence number read, which is 1 here.
        var last = await store.GetEventsAsync("DrabeVex_replay_order", 0, long.MaxValue, read.Add);

        Assert.Equal(new object[] { "first", "second" }, read);
        Assert.Equal(1L, last);
    }
}
