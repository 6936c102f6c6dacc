/*
 * Tells everyone involved in a workflow that its approval has ended. Participants are gathered
 * from every flow step, the creators of non-FlowChat tasks on the workflow and the @-mentioned
 * persons of finished chats, then deduplicated by PersonItemComparer. Copy recipients, made up of
 * the listed persons plus enabled users of the copied orgs, get one WorkflowCopy message sent as
 * the responsible user and are then removed from the participant set. Each remaining participant
 * gets a Done to-do and an OA task, all of them except the approver get a system message, and the
 * workflow's projects are reindexed last.
 */
using Dapper;
using Dapper.Smoothie;
using DrabeVex.Application.Commands;
using DrabeVex.Data;
using DrabeVex.Database;
using DrabeVex.Domain;
using DrabeVex.Domain.Events;
using MediatR;

namespace DrabeVex.Application.DomainEventHandlers
{
    /// <summary>
    /// 审批工作流后的事件
    /// 例如通知负责人等
    /// </summary>
    public class NotifyWorkflowApprovalledHandler :
        INotificationHandler<WorkflowApprovalledEvent>
    {
        private readonly IDbContext _db;
        private readonly IMediator _mediator;
        private readonly IIdentityService _identityService;

        public NotifyWorkflowApprovalledHandler(IDbContext db, IMediator mediator, IIdentityService identityService)
        {
            _db = db;
            _mediator = mediator;
            _identityService = identityService;
        }

        public async Task Handle(WorkflowApprovalledEvent notification, CancellationToken cancellationToken)
        {
            var workflow = notification.Workflow;
            var flow = workflow.Flow;
            var currentUserId = notification.UserId;
            // The responsible user's id and name are used as the sender and in the text of the
            // copy message.
            var responsibleUser = await _identityService.GetUserAsync(workflow.ResponsiblePerson);
            var emailTitle = await GetEmailTitle(workflow);

            var workflowDesc = emailTitle + workflow.AuditType.GetDescription();
            var workflowUrl = PageUrl.GetWorkflowReadUrl(workflow.AuditType, workflow.Id, workflow.DataKey);
            var auditPersons = GetWorkflowPersons(flow);
            var chatPersons = await GetWorkflowChatPersons(workflow.Id);
            // Adds people who created tasks under this workflow, except FlowChat tasks,
            // so sub-workflow starters are also told the approval ended.
            var sonWorkflowInitiators = await _db.GetConnection().QueryAsync<PersonItem>(@"select user_id, name 
                                      from user_info 
                                      where user_id in (select distinct created_by from task_info where audit_id=@WorkflowId and audit_type != @Type)",
                new
                {
                    WorkflowId = workflow.Id, Type = AuditType.FlowChat
                });


            // A deferred LINQ chain: it is evaluated again at each later use, including after the
            // Except below.
            var personIds = auditPersons.Concat(sonWorkflowInitiators).Concat(chatPersons)
                .Distinct(new PersonItemComparer()).Select(p => p.UserId);

            // Not null whenever copy recipients exist, because GetWorkflowCopyPersonsAsync returns
            // an empty set for null CopyInfos.
            var copyInfo = workflow.Data.CopyInfos;
            // 抄送信息
            var copyPersonIds = await GetWorkflowCopyPersonsAsync(workflow);
            if (copyPersonIds.Any())
            {
                // The link falls back to the workflow read URL when CopyInfos.Url is empty.
                await _mediator.Send(new CreateUserMessageCommand
                {
                    CurrentUserId = responsibleUser.UserId,
                Title = workflow.AuditType.GetDescription() + "审批『" + workflow.Title + "』已结束",
                Content = "请点击查阅『" + responsibleUser.Name + "』抄送您的" + workflowDesc,
                Url = copyInfo.Url.IsNullOrEmpty()
                    ? PageUrl.GetWorkflowReadUrl(workflow.AuditType, workflow.Id, workflow.DataKey)
                    : copyInfo.Url,
                UserIds = copyPersonIds.ToArray(),
                Type = MessageType.WorkflowCopy,
                Remark = "工作流审批结束",
                Data = new { WorkflowId = workflow.Id, workflow.AuditType }.ToJson()
            }, cancellationToken);
        }


        // Copy recipients already have the copy message, so they get no to-do and no participant
        // message; for example, participants {A,B,C} with copies {B} leaves {A,C}.
        personIds = personIds.Except(copyPersonIds).Distinct();

        foreach (var userId in personIds)
        {
            // The approving user is included here, so they also get a Done to-do and OA task.
            await AddReadTodoAsync(workflow, userId);
        }

        // Only the approving user is dropped from the message, e.g. {A,C} approved by A notifies
        // just C.
        var at = personIds.Where(x => x != currentUserId).ToArray();
        if (at.Any())
        {
            await _mediator.Send(new CreateUserMessageCommand
            {
                CurrentUserId = "drabevex", Title = workflow.AuditType.GetDescription() + "审批『" + workflow.Title + "』已结束",
                Content = $"您参与的『{workflowDesc}』已审批结束, 请点击查阅",
                Url = workflowUrl,
                UserIds = at,
                Type = MessageType.Workflow,
                Remark = "工作流审批结束",
                Data = new { WorkflowId = workflow.Id }.ToJson()
            }, cancellationToken);
        }


        // Reindexing runs whether or not any message was sent.
        await _mediator.Send(new RefreshProjectIndexCommand(workflow.Data.ProjectPuids), cancellationToken);
        }


    /// <summary>
    /// Only chats with Done status count, and each chat's InitAtPersons is called before its
    /// AtPersons is read.
    /// </summary>
    public async Task<IEnumerable<PersonItem>> GetWorkflowChatPersons(string workflowId)
    {
        var chats = await _db.GetConnection()
            .Where<ChatInfo>(chat => chat.AuditId == workflowId && chat.Status == ChatStatus.Done).QueryAsync();
        var persons = new List<PersonItem>();
        foreach (var chat in chats)
        {
            chat.InitAtPersons();
            persons.AddRange(chat.AtPersons);
        }

        return persons.Distinct(new PersonItemComparer());
    }

    public async Task AddReadTodoAsync(AuditInfo workflow, string userId)
    {
        var workflowUrl = PageUrl.GetWorkflowReadUrl(workflow.AuditType, workflow.Id, workflow.DataKey);
        var user = await _identityService.GetUserAsync(userId);
        // 新增待办
        var todo = await _mediator.Send<TodoInfo>(new CreateTodoInfoCommand
        {
            Status = TodoStatus.Done,
            Type = workflow.AuditType,
            DataKey = workflow.DataKey,
            UserId = userId,
            UserName = user.Name,
            AuditId = workflow.Id,
            WorkflowTitle = workflow.Title,
            ResponsiblePersonId = workflow.ResponsiblePerson,
            ResponsiblePersonName = await _identityService.GetUserNameAsync(workflow.ResponsiblePerson),
            Url = workflowUrl,
        });
        await _mediator.Send<CreateOATaskCommand>(new CreateOATaskCommand(userId, todo.Id, workflow.Id));
    }


    /// <summary>
    /// Builds the subject prefix used in the copy message text. Process-schedule workflows use the
    /// first project's title, with the ancestor project's title in front when it has a parent.
    /// Other workflows wrap the title in 『』 unless it already contains 『, e.g. "Plan" becomes
    /// "『Plan』".
    /// </summary>
    private async Task<string> GetEmailTitle(AuditInfo workflow)
    {
        if (workflow.AuditType.IsProcessSchedule())
        {
            var proj = workflow.Data.Projects.FirstOrDefault();
            if (proj.ParentPuid.IsNullOrEmpty())
            {
                return $"『{proj.Title}』过程调度";
            }

            // Looks up the ancestor by AncestorId; no matching row gives null, which the
            // interpolation renders as empty.
            var ancestor = await _db.GetConnection()
                .ExecuteScalarAsync<string>("select title from project where id=@Id", new { Id = proj.AncestorId });
            return $"{ancestor}-{proj.Title}过程调度";
        }

        return workflow.Title.Contains('『') ? workflow.Title : $"『{workflow.Title}』";
    }

    /// <summary>
    /// 获取工作流抄送人的Id
    /// </summary>
    /// <param name="workflow"></param>
    /// <returns></returns>
    public async Task<IEnumerable<string>> GetWorkflowCopyPersonsAsync(AuditInfo workflow)
    {
        // A null CopyInfos, or null person or org lists, are treated as empty.
        var copyInfo = workflow.Data.CopyInfos;
        var copyPersons = copyInfo?.Items ?? new List<PersonItem>();
        var copyOrgs = copyInfo?.OrgItems ?? new List<OrgItem>();
        if (copyOrgs.Count > 0)
        {
            var personIdsByOrgIds = await _db.GetConnection().QueryAsync<PersonItem>(
                "select distinct user_id, name from vw_user_info where org_number=ANY(@Orgs) and is_disabled=false",
                new { Orgs = copyOrgs.Select(x => x.OrgNumber).Distinct().ToArray() });
            // Org members are added only if their UserId is not already listed; when Items is not
            // null this appends to the workflow's own list.
            copyPersons.AddRange(personIdsByOrgIds.Where(p => !copyPersons.Any(c => c.UserId == p.UserId)));
        }

        if (copyPersons.Count == 0)
            return Enumerable.Empty<string>();

        return copyPersons.Select(c => c.UserId).Distinct();
    }

    /// <summary>
    /// Collects persons recursively from index step to the last step, deduplicating at each level;
    /// with 3 steps this is step 0 joined with (step 1 joined with step 2).
    /// </summary>
    private IEnumerable<PersonItem> GetWorkflowPersons(WorkflowSteps flow, int step = 0)
    {
        var st = flow.Steps.ElementAt(step);
        var persons = st.Persons.Select(p => new PersonItem { Name = p.Name, UserId = p.UserId });
        if (step < flow.Steps.Count() - 1)
        {
            return persons.Concat(GetWorkflowPersons(flow, step + 1)).Distinct(new PersonItemComparer());
        }

        return persons.Distinct(new PersonItemComparer());
    }
    }
}
