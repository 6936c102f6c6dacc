/*
 * Tests workflow commands against a real database. Each form goes from bob at the first step to
 * carol at the second, with dan copied. `Submit` inserts a form, sends the submit command and
 * waits for its first step log, so later reads see the form as submitted. `Load` reads the form
 * fresh before each command, because commands take the form as it currently stands. `State` polls
 * status and current step together. Other tests add project rows by raw SQL and check schedules,
 * receipts, chats and submit validation. The fixture is shared by the class, so queries filter by
 * each test's own ids.
 */
using Dapper;
using Dapper.Smoothie;
using DrabeVex.Application.Commands;
using DrabeVex.Application.Exceptions;
using DrabeVex.Application.Queries;
using DrabeVex.Data;
using DrabeVex.Domain;

namespace DrabeVex.Tests.Application;

/// <summary>
/// A project issue form waiting for its submitter, alice: bob approves the first step, carol the
/// second; dan is copied.
/// </summary>
public class WorkflowTests(AppFixture<WorkflowTests> app) : IClassFixture<AppFixture<WorkflowTests>>, IAsyncLifetime
{
    /// <summary>
    /// Runs before every test, since xUnit builds a new class instance per test.
    /// </summary>
    public Task InitializeAsync() => app.Users("alice", "bob", "carol", "dan");

    public Task DisposeAsync() => Task.CompletedTask;

    /// <summary>
    /// Ranks run 0 to 3; start and end have no approvers, bob holds rank 1 and carol rank 2.
    /// </summary>
    private static WorkflowSteps Flow() => new()
    {
        Steps = new List<WorkflowStep>
        {
            new() { Name = "start", Type = WorkflowStepType.Start, Rank = 0 },
            new() { Name = "check", Rank = 1, Persons = { new HandlerPerson { UserId = "bob", Name = "BOB" } } },
            new() { Name = "sign", Rank = 2, Persons = { new HandlerPerson { UserId = "carol", Name = "CAROL" } } },
            new() { Name = "end", Type = WorkflowStepType.End, Rank = 3 },
        }
    };

    private async Task Submit(string id)
    {
        var form = AuditInfo.Create(id, "alice", DateTime.Now, AuditType.ProjectIssue);
        form.Title = "Form " + id;
        form.Code = id;
        form.ResponsiblePerson = "alice";
        form.Flow = Flow();
        // The insert uses its own connection, disposed before the command runs.
        await using (var db = app.Db()) await db.InsertAsync(form);
        var submit = new WorkflowSubmitCommand { Id = id, AuditType = AuditType.ProjectIssue, Title = form.Title, UserId = "alice", Flow = Flow(), Data = Copied("dan") };
        submit.EnableUpdateMode();
        await app.Sender.Send(submit);
        // The step log actor then writes the form as it stood at the submit: wait for it.
        await app.Until<int>("select count(*) from workflow_step_log where audit_id = @id and step_name = 'check'", new { id }, n => n > 0);
    }

    /// <summary>
    /// Puts one person on the copy list under their id, used as both id and name.
    /// </summary>
    private static WorkflowData Copied(string userId) => new() { CopyInfos = new WorkflowCopyInfo { Items = { new PersonItem { UserId = userId, Name = userId } } } };

    /// <summary>
    /// Opens a new connection per call and reads synchronously, so each command gets the form with
    /// its latest step.
    /// </summary>
    private AuditInfo Load(string id)
    {
        using var db = app.Db();
        return db.Get<AuditInfo>(id);
    }

    /// <summary>
    /// Returns the first pair of status and current step for which `done` holds.
    /// </summary>
    private Task<(AuditStatus, int)> State(string id, Func<(AuditStatus Status, int Current), bool> done)
        => app.Until("select status, (flow->>'current')::int from audit_info where id = @id", new { id }, done);

    [Fact]
    public async Task Each_approval_moves_the_form_a_step_on_until_it_is_approved()
    {
        await Submit("w-approve");
        // With `s => true`, the first read is taken; right after submit the form is in review at
        // rank 1.
        Assert.Equal((AuditStatus.Reviewing, 1), await State("w-approve", s => true));

        // carol is not on the first step: her approval changes nothing.
        await app.Sender.Send(new WorkflowUserApproveCommand { Workflow = Load("w-approve"), UserId = "carol" });
        await app.Sender.Send(new WorkflowUserApproveCommand { Workflow = Load("w-approve"), UserId = "bob" });
        Assert.Equal((AuditStatus.Reviewing, 2), await State("w-approve", s => s.Current == 2));

        await app.Sender.Send(new WorkflowUserApproveCommand { Workflow = Load("w-approve"), UserId = "carol" });
        // After the last approval, the form is approved and `current` points at the end step, rank
        // 3.
        Assert.Equal((AuditStatus.Approved, 3), await State("w-approve", s => s.Status == AuditStatus.Approved));
        // The end of the approval is told to the person copied.
        await app.Until<int>("select count(*) from user_message where user_id = 'dan'", null, n => n > 0);
        var told = Assert.Single(await app.Sender.Send(new GetUserMessagesQuery { CurrentUserId = "dan" }));
        Assert.Equal("项目下发审批『Form w-approve』已结束", told.Title);
        // Its participants are left it to read (待阅) until they read it.
        await app.Until<int>("select count(*) from todo_info where audit_id = 'w-approve' and user_id = 'bob' and status = 20", null, n => n > 0);
        // bob may have to-read entries from other tests in the shared database, so the entry is
        // picked by this form's id.
        var toRead = Assert.Single(await app.Sender.Send(new GetMobileTodoListQuery { CurrentUserId = "bob", Type = TodoFilterType.ReadTodo }), t => t.AuditId == "w-approve");
        Assert.Equal("请查阅项目下发『Form w-approve』", toRead.Title);
        // Counted before reading so the check is relative: other tests' unread to-dos do not
        // change the difference of one.
        var unread = await app.Sender.Send(new GetMobileUnReadTodoCountQuery { CurrentUserId = "bob" });
        await app.Sender.Send(new ReadAllMobileUnReadTodosCommand { CurrentUserId = "bob", Ids = new[] { toRead.Id } });
        Assert.Equal(unread - 1, await app.Sender.Send(new GetMobileUnReadTodoCountQuery { CurrentUserId = "bob" }));

        // Waits for all four log rows before reading them in id order: submit, two approvals and
        // completion.
        var log = await app.Until<int>("select count(*) from workflow_log where audit_id = 'w-approve'", null, n => n == 4);
        await using var db = app.Db();
        Assert.Equal(new[] { "alice 提交", "bob 通过", "carol 通过", "-- 完成" },
            await db.QueryAsync<string>("select user_id || ' ' || operation from workflow_log where audit_id = 'w-approve' order by id"));
    }

    [Fact]
    public async Task Rejecting_to_the_start_hands_the_form_back_to_its_submitter_and_archives_the_round()
    {
        await Submit("w-reject");

        // `RejectToStep` 0 is the start step's rank, which sends the form back to alice.
        await app.Sender.Send(new WorkflowUserRejectCommand { Workflow = Load("w-reject"), UserId = "bob", Remark = "no", RejectToStep = 0 });

        Assert.Equal((AuditStatus.UnSubmitted, 0), await State("w-reject", s => true));
        await using var db = app.Db();
        // The round is kept as a deleted copy under a new id.
        Assert.True(await db.ExecuteScalarAsync<bool>("select is_deleted from audit_info where id like 'w-reject\\_%'"));
    }

    [Fact]
    public async Task A_form_rejected_to_its_start_is_reset_for_editing_and_one_in_review_is_not()
    {
        await Submit("w-reset");

        // Reset is refused while the form is in review, and allowed only after it is rejected back
        // to the start.
        await Assert.ThrowsAsync<PreconditionException>(() => app.Sender.Send(new ResetCommand { Id = "w-reset", UserId = "alice" }));
        await app.Sender.Send(new WorkflowUserRejectCommand { Workflow = Load("w-reset"), UserId = "bob", Remark = "no", RejectToStep = 0 });
        await app.Sender.Send(new ResetCommand { Id = "w-reset", UserId = "alice" });

        Assert.Equal(AuditStatus.UnReceived, Load("w-reset").Status);
    }

    [Fact]
    public async Task A_reject_made_for_an_approver_is_logged_under_the_person_who_made_it()
    {
        await Submit("w-reject-for");

        // bob sends the reject on carol's behalf, and the log row names carol.
        await app.Sender.Send(new WorkflowUserRejectCommand { Workflow = Load("w-reject-for"), UserId = "bob", CurrentProcessPersonId = "carol", Remark = "no", RejectToStep = 0 });

        Assert.Equal("carol CAROL", await app.Until<string>("select user_id || ' ' || user_name from workflow_log where audit_id = 'w-reject-for' and operation = '驳回'", null, s => s != null));
    }

    /// <summary>
    /// bob schedules alice on a project whose receipt is not yet received; her schedule form goes
    /// through its own approval and leaves the project's status as it was.
    /// </summary>
    [Fact]
    public async Task A_process_schedule_is_listed_once_and_its_approval_leaves_the_projects_status()
    {
        await using (var db = app.Db())
        {
            // The project's receipt is not yet received; the status it is inserted with is the one
            // checked at the end.
            await db.ExecuteAsync("""
                insert into project (id, puid, ancestor_id, id_level, title, target, status, show_status, person_liable_id, type_code, level_code, category_code, end_on, created_by)
                values (9200000001, 'w-p1', 9200000001, 1, 'Scheduled', 'goal', 40, 20, 'alice', 't', 'l', 'c', '2099-12-31', 'bob')
                """);
        }
        var schedule = new ScheduleProjectCommand { ProjectPuid = "w-p1", ScheduleAccount = "alice", CurrentUserId = "bob", TargetEndTime = new NodaTime.LocalDate(2099, 1, 31), Title = "Schedule" };
        // Returns the id of the new schedule form.
        var id = await app.Sender.Send(schedule);
        // Sending the same schedule again is refused as a duplicate for the project.
        var failures = await app.Refused(schedule);
        Assert.Contains(failures.Values, v => v.Contains("当前项目已存在相同的过程调度，请勿重复调度"));

        var form = Load(id);
        form.Data.ScheduleInfo.ReceiptRemark = "done";
        var flow = new WorkflowSteps
        {
            Steps = new List<WorkflowStep>
            {
                new() { Name = "start", Type = WorkflowStepType.Start, Rank = 0 },
                new() { Name = "check", Rank = 1, Persons = { new HandlerPerson { UserId = "bob", Name = "BOB" } } },
                new() { Name = "end", Type = WorkflowStepType.End, Rank = 2 },
            }
        };
        // The schedule form goes through a shorter flow with bob as its only approver.
        var submit = new SubmitCommand { Id = id, AuditType = AuditType.ProcessSchedule, Title = form.Title, UserId = "alice", Flow = flow, Data = form.Data };
        submit.EnableUpdateMode();
        await app.Sender.Send(submit);
        // bob's to-do must exist before his approval will be taken.
        await app.Until<int>("select count(*) from todo_info where audit_id = @id and user_id = 'bob'", new { id }, n => n > 0);
        await app.Sender.Send(new ApproveCommand { Id = id, UserId = "bob" });

        // Polled because the schedule status is written after the approval returns.
        Assert.Equal(80, await app.Until<int>("select status from project_schedule where audit_id = @id", new { id }, s => s == 80));
        await using var conn = app.Db();
        // The project keeps the status it was inserted with, asserted as `ProjectPassed`.
        Assert.Equal(ProjectStatus.ProjectPassed, await conn.ExecuteScalarAsync<ProjectStatus>("select status from project where puid = 'w-p1'"));
    }

    [Fact]
    public async Task A_completed_project_keeps_the_receipt_it_was_completed_with()
    {
        await using (var db = app.Db())
        {
            await db.ExecuteAsync("""
                insert into project (id, puid, ancestor_id, id_level, title, target, status, show_status, person_liable_id, type_code, level_code, category_code, end_on, created_by, receipt_workflow_id)
                values (9200000002, 'w-p2', 9200000002, 1, 'Finished', 'goal', 80, 80, 'alice', 't', 'l', 'c', '2099-12-31', 'bob', 'w-p2-receipt')
                """);
        }

        // The project is already completed with a receipt form set.
        await app.Sender.Send(new CreateProjectReceiptCommand("w-p2", "bob"));

        await using var conn = app.Db();
        // Creating a receipt does not replace the completed project's receipt id.
        Assert.Equal("w-p2-receipt", await conn.ExecuteScalarAsync<string>("select receipt_workflow_id from project where puid = 'w-p2'"));
    }

    [Fact]
    public async Task A_chat_on_the_current_step_holds_its_approval_and_its_rejection()
    {
        await Submit("w-chat");

        await app.Sender.Send(new CreateChatCommand { AuditId = "w-chat", UserId = "bob", Message = "why?", AtUserIds = new[] { "alice" } });

        // An open chat on the current step blocks approval with a precondition error.
        await Assert.ThrowsAsync<PreconditionException>(() => app.Sender.Send(new WorkflowUserApproveCommand { Workflow = Load("w-chat"), UserId = "bob" }));
        // The same chat blocks rejection, reported as a validation message under `id`.
        var failures = await app.Refused(new RejectCommand { Id = "w-chat", UserId = "bob", RejectToStep = 0 });
        Assert.Equal(new[] { "正在沟通中,不能进行驳回" }, failures["id"]);
    }

    [Fact]
    public async Task A_submit_without_title_projects_or_approvers_is_refused()
    {
        var flow = Flow();
        // Clears the sign step's approvers; together with no title and no projects, this gives
        // three failures at once.
        flow.Steps.ElementAt(2).Persons.Clear();

        var failures = await app.Refused(new SubmitCommand { Id = "w-bad", AuditType = AuditType.ProjectIssue, UserId = "alice", Flow = flow, Data = new WorkflowData() });

        Assert.Contains("title", failures.Keys);
        Assert.Contains(failures.Values, v => v.Contains("项目信息不能为空"));
        Assert.Contains(failures.Values, v => v.Contains("除开始节点外，其他节点审批人均不能为空"));
    }

    /// <summary>The project attributes t (type), l (level), c (category) and g (group), once.</summary>
    private async Task Attributes()
    {
        // The class shares one database, so the attributes are inserted only while the table is
        // empty.
        await using var db = app.Db();
        if (await db.ExecuteScalarAsync<int>("select count(*) from project_attribute") == 0)
            await db.ExecuteAsync("insert into project_attribute (type, name, code) values (10, 'T', 't'), (50, 'G', 'g'), (30, 'L', 'l'), (40, 'C', 'c')");
    }

    /// <summary>
    /// Every code matches an attribute inserted by `Attributes`.
    /// </summary>
    private static WorkflowProjectModel NewProject(string puid) => new()
    {
        Sn = puid, Puid = puid, Title = "Project " + puid, Target = "goal", GroupCodes = new[] { "g" }, PersonLiableId = "alice", AccountabilityUnitId = "root",
        TypeCode = "t", LevelCode = "l", CategoryCode = "c", ManageBy = "alice", AssignerId = "bob", EndOn = new NodaTime.LocalDate(2099, 12, 31),
    };

    [Fact]
    public async Task A_new_project_without_a_type_is_refused_with_a_message()
    {
        await Attributes();
        var project = NewProject("w-untyped-p");
        // Clearing only the type makes the type message the failure under test.
        project.TypeCode = null;

        var failures = await app.Refused(new SubmitCommand { Id = "w-untyped", AuditType = AuditType.ProjectIssue, Title = "Untyped", UserId = "alice", Flow = Flow(), Data = new WorkflowData { Projects = { project } } });

        Assert.Contains(failures.Values, v => v.Contains("项目类型不能为空"));
    }

    [Fact]
    public async Task A_change_listing_one_project_twice_is_refused_with_a_message()
    {
        await Attributes();

        // Two identical entries share the title, target, person liable and end date, which
        // triggers the duplicate rule.
        var failures = await app.Refused(new SubmitCommand { Id = "w-twice", AuditType = AuditType.ProjectChange, Title = "Twice", UserId = "alice", Flow = Flow(), Data = new WorkflowData { Projects = { NewProject("w-twice-p"), NewProject("w-twice-p") } } });

        Assert.Contains(failures.Values, v => v.Contains("项目已存在，项目名称、项目目标、责任人、完成时间相同的项目不能重复"));
    }

    [Fact]
    public async Task A_receipt_form_linked_with_no_list_is_linked_to_nothing()
    {
        // A receipt form is inserted but never submitted.
        var form = AuditInfo.Create("w-link", "alice", DateTime.Now, AuditType.ProjectReceipt);
        form.Title = "Form w-link";
        form.Code = "w-link";
        form.ResponsiblePerson = "alice";
        form.Flow = Flow();
        await using (var db = app.Db()) await db.InsertAsync(form);

        // A null list is taken as no links.
        await app.Sender.Send(new ConnectReceiptCommand { AuditId = "w-link", UserId = "alice", ConnectedAuditIds = null });

        // The stored links come back empty rather than null.
        Assert.Empty(Load("w-link").ConnectedAuditIds);
    }
}
