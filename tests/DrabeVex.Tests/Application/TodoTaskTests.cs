using Dapper;
using Dapper.Smoothie;
using DrabeVex.Application.Commands;
using DrabeVex.Application.Exceptions;
using DrabeVex.Application.Queries;
using DrabeVex.Data;
using DrabeVex.Domain;

namespace DrabeVex.Tests.Application;

/// <summary>
/// The to-dos and tasks a workflow makes: alice submits a project issue form, an approver of each
/// test's own approves the first step, carol the second.
/// </summary>
public class TodoTaskTests(AppFixture<TodoTaskTests> app) : IClassFixture<AppFixture<TodoTaskTests>>, IAsyncLifetime
{
    /// <summary>
    /// xUnit makes a new class instance per test, so this runs before every test against the shared
    /// fixture.
    /// </summary>
    public Task InitializeAsync() => app.Users("alice", "bob", "carol", "erin", "fred");

    public Task DisposeAsync() => Task.CompletedTask;

    /// <summary>
    /// Ranks 0 to 3; only the two middle steps have approvers. The first approver's display name is
    /// their id in upper case.
    /// </summary>
    private static WorkflowSteps Flow(string first) => new()
    {
        Steps = new List<WorkflowStep>
        {
            new() { Name = "start", Type = WorkflowStepType.Start, Rank = 0 },
            new() { Name = "check", Rank = 1, Persons = { new HandlerPerson { UserId = first, Name = first.ToUpperInvariant() } } },
            new() { Name = "sign", Rank = 2, Persons = { new HandlerPerson { UserId = "carol", Name = "CAROL" } } },
            new() { Name = "end", Type = WorkflowStepType.End, Rank = 3 },
        }
    };

    /// <summary>
    /// Writes the form row directly, in the state `AuditInfo.Create` gives it, without any command.
    /// </summary>
    private async Task Form(string id, string first = "bob")
    {
        var form = AuditInfo.Create(id, "alice", DateTime.Now, AuditType.ProjectIssue);
        form.Title = "Form " + id;
        form.Code = id;
        form.ResponsiblePerson = "alice";
        form.Flow = Flow(first);
        await using var db = app.Db();
        await db.InsertAsync(form);
    }

    private async Task Submit(string id, string first)
    {
        await Form(id, first);
        // The form row already exists from `Form`, and the command is switched to update mode
        // before sending. It carries the same flow as the stored form.
        var submit = new WorkflowSubmitCommand { Id = id, AuditType = AuditType.ProjectIssue, Title = "Form " + id, UserId = "alice", Flow = Flow(first), Data = new WorkflowData() };
        submit.EnableUpdateMode();
        await app.Sender.Send(submit);
        // Returns only once the first approver has at least one to-do, so tests can query it right
        // away.
        await TodoCount(id, first, n => n > 0);
    }

    /// <summary>
    /// Polls the count until `done` holds and returns the count it accepted. With `deleted` set, it
    /// counts closed to-dos instead.
    /// </summary>
    private Task<int> TodoCount(string auditId, string userId, Func<int, bool> done, bool deleted = false)
        => app.Until("select count(*)::int from todo_info where audit_id = @auditId and user_id = @userId and is_deleted = @deleted",
            new { auditId, userId, deleted }, done);

    [Fact]
    public async Task The_approver_of_the_waiting_step_gets_a_todo_and_a_task()
    {
        await Submit("t-todo", "bob");

        var todo = Assert.Single(await app.Sender.Send(new GetTodoListQuery { CurrentUserId = "bob" }));
        Assert.Equal("Form t-todo", todo.ProjectTitle);
        Assert.Equal("ALICE", todo.Assigner);
        Assert.Null(todo.TransferUser);
        var info = await app.Sender.Send(new GetTodoInfoQuery { Id = todo.Id, CurrentUserId = "bob" });
        Assert.Equal("请审批项目下发『Form t-todo』", info.Title);
        // Another user's to-do comes back as null rather than an error.
        Assert.Null(await app.Sender.Send(new GetTodoInfoQuery { Id = todo.Id, CurrentUserId = "alice" }));
        Assert.Empty(await app.Sender.Send(new GetTodoListQuery { CurrentUserId = "alice" }));
        Assert.Equal(1, await app.Sender.Send(new GetMobileTodoListCountQuery { CurrentUserId = "bob", Type = TodoFilterType.SentTodo }));

        var pending = new GetTasksByTypeQuery { UserId = "bob", Type = TaskInfoType.Flow, Status = TaskInfoStatus.Pending };
        var task = Assert.Single(await app.Sender.Send(pending));
        Assert.Equal((todo.Id, "t-todo", "流程审批"), (task.TodoId, task.AuditId, task.TypeName));
        Assert.True(task.Actions.IsCanApproval);
        Assert.Equal(1, await app.Sender.Send(new GetTasksByTypeCountQuery { UserId = "bob", Type = TaskInfoType.Flow, Status = TaskInfoStatus.Pending }));
        // The same query object is reused with a search that matches nothing, to show `Q` filters
        // tasks.
        pending.Q = "nothing like it";
        Assert.Empty(await app.Sender.Send(pending));
    }

    [Fact]
    public async Task Approving_moves_the_form_on_and_closes_the_approvers_task_and_todo()
    {
        await Submit("t-approve", "erin");

        await app.Sender.Send(new ApproveCommand { Id = "t-approve", UserId = "erin", Remark = "ok" });

        // `current` moves from 1 to 2, the rank of the sign step.
        var current = await app.Until<int>("select (flow->>'current')::int from audit_info where id = 't-approve'", null, c => c == 2);
        Assert.Equal(2, current);
        await TodoCount("t-approve", "carol", n => n == 1);
        // erin's own to-do is soft-deleted rather than removed, and carol now has one.
        Assert.Equal(1, await TodoCount("t-approve", "erin", n => n == 1, deleted: true));
        Assert.Empty(await app.Sender.Send(new GetTodoListQuery { CurrentUserId = "erin" }));
        Assert.Equal(1, await app.Sender.Send(new GetMobileTodoListCountQuery { CurrentUserId = "erin", Type = TodoFilterType.DoneTodo }));
        // erin's task reaches status 10 and is no longer processing, which the Processed query
        // below then lists.
        Assert.Equal(1, await app.Until<int>("select count(*)::int from task_info where audit_id = 't-approve' and created_by = 'erin' and status = 10 and not is_processing", null, n => n == 1));
        Assert.Single(await app.Sender.Send(new GetTasksByTypeQuery { UserId = "erin", Type = TaskInfoType.Flow, Status = TaskInfoStatus.Processed }));
    }

    [Fact]
    public async Task An_approval_by_someone_not_on_the_step_is_refused()
    {
        await Submit("t-refused", "fred");

        // carol is on the sign step, not the waiting check step, so her approval fails its
        // precondition.
        await Assert.ThrowsAsync<PreconditionException>(() => app.Sender.Send(new ApproveCommand { Id = "t-refused", UserId = "carol" }));
    }

    [Fact]
    public async Task Abandoning_an_unsubmitted_form_ends_it_and_its_task()
    {
        await Form("t-drop");
        var workflow = await app.Db().GetAsync<AuditInfo>("t-drop");
        // The to-do and task are made by hand, since the form is never submitted.
        var todo = await app.Sender.Send(new CreateTodoInfoCommand { UserId = "alice", UserName = "ALICE", AuditId = "t-drop", DataKey = "t-drop", Type = AuditType.ProjectIssue, WorkflowTitle = workflow.Title });
        Assert.Equal("请处理项目下发『Form t-drop』", todo.Title);
        await app.Sender.Send(new CreateTaskInfoCommand { Workflow = workflow, UserId = "alice", TodoId = todo.Id });

        // Only the submitter may abandon; bob is refused before alice's abandon goes through.
        await Assert.ThrowsAsync<PreconditionException>(() => app.Sender.Send(new AbandonCommand { Id = "t-drop", UserId = "bob" }));
        await app.Sender.Send(new AbandonCommand { Id = "t-drop", UserId = "alice" });

        await using var db = app.Db();
        Assert.Equal(AuditStatus.Abandoned, await db.ExecuteScalarAsync<AuditStatus>("select status from audit_info where id = 't-drop'"));
        // The task's status is changed after the command returns, so it is polled until it reads
        // -1.
        Assert.Equal(-1, await app.Until<int>("select status from task_info where audit_id = 't-drop'", null, s => s == -1));
        Assert.Equal("alice 废弃", await app.Until<string>("select user_id || ' ' || operation from workflow_log where audit_id = 't-drop'", null, s => s != null));
    }
}
