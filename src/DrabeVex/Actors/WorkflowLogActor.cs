/*
 * Records the approval history of workflows as WorkflowLog rows and step-timing rows.
 * ProcessMessage matches each incoming event or command to a handler that builds the row and
 * writes it through the "Default" connection. Most handlers end in SaveLog, which inserts the row,
 * resyncs task_info for workflows that are not deleted, and publishes a WorkflowChangedEvent. For
 * receipt workflows, SaveLog also copies the row, the flow and the status onto each connected
 * audit. Some events also append receipt explanations to the latest submit entry or publish a
 * project stakeholder refresh. OnApply wraps all of this, logging any exception instead of
 * rethrowing it.
 */
using Dapper;
using Dapper.Smoothie;
using DrabeVex.Application;
using DrabeVex.Application.Commands;
using DrabeVex.Application.Mappings;
using DrabeVex.Data;
using DrabeVex.Database;
using DrabeVex.Domain;
using DrabeVex.Domain.Events;
using DrabeVex.Events;
using Microsoft.Extensions.Logging;
using NodaTime;
using Proto;
using System.Data;
using NorvoRix.Actors;

namespace DrabeVex.Actors
{
    /// <summary>
    /// 审批日志的记录进程
    /// </summary>
    public class WorkflowLogActor : PersistActor
    {
        /// <summary>
        /// Every read and write in this actor goes through a connection named "Default" taken from
        /// this context.
        /// </summary>
        private readonly IDbContext _db;
        /// <summary>
        /// Resolves user ids to display names for log rows, and to full user records when syncing
        /// task_info.
        /// </summary>
        private readonly IIdentityService _identityService;
        /// <summary>
        /// Every publish on this bus is blocked on with Wait, so publishing finishes before the
        /// handler continues.
        /// </summary>
        private readonly IEventBus _eventBus;
        private readonly ILogger<WorkflowLogActor> _logger;

        public WorkflowLogActor(IDbContext db, IIdentityService identityService, IEventBus eventBus, IActorProvider provider, ILogger<WorkflowLogActor> logger) : base(provider, logger)
        {
            _db = db;
            _eventBus = eventBus;
            _logger = logger;
            _identityService = identityService;
        }

        /// <summary>
        /// Runs the handler that matches the message's runtime type; a type with no case is ignored
        /// without error. Where a stakeholder refresh follows, it is published only after the log
        /// row and its syncs are written.
        /// </summary>
        public async Task ProcessMessage(object message)
        {
            switch (message)
            {
                case WorkflowSubmittedEvent cmd:
                    await Handle(cmd);
                    // The refresh is published only for audit types whose
                    // ShouldRefreshProjectIndex is true. Abandon, chat and raw-log messages never
                    // trigger it.
                    if (cmd.Workflow.AuditType.ShouldRefreshProjectIndex())
                    {
                        RefreshProjectStakeHolders(cmd.Workflow.Data.ProjectPuids);
                    }
                    break;
                case WorkflowRecalledEvent cmd:
                    await Handle(cmd);
                    // A recall closes the recalled step's timing row with the event time, after
                    // the recall entry is saved.
                    await LogWorkflowStepEndAsync(cmd.Workflow.Id, cmd.StepId, cmd.CreatedOn);
                    if (cmd.Workflow.AuditType.ShouldRefreshProjectIndex())
                    {
                        RefreshProjectStakeHolders(cmd.Workflow.Data.ProjectPuids);
                    }
                    break;
                case WorkflowUserApprovalledEvent cmd:
                    await Handle(cmd);
                    if (cmd.Workflow.AuditType.ShouldRefreshProjectIndex())
                    {
                        RefreshProjectStakeHolders(cmd.Workflow.Data.ProjectPuids);
                    }
                    break;
                case WorkflowTransferedEvent cmd:
                    await Handle(cmd);
                    if (cmd.Workflow.AuditType.ShouldRefreshProjectIndex())
                    {
                        RefreshProjectStakeHolders(cmd.Workflow.Data.ProjectPuids);
                    }
                    break;
                case WorkflowAbandonedEvent cmd:
                    await Handle(cmd);
                    break;
                case WorkflowApprovalledEvent cmd:
                    // Runs before Handle with isReject left false, so the submit entry gets the
                    // receipt explanation only for a Delayed receipt. The end row is inserted
                    // afterwards.
                    await AppendSubmitMessage(cmd.Workflow);
                    await Handle(cmd);
                    if (cmd.Workflow.AuditType.ShouldRefreshProjectIndex())
                    {
                        RefreshProjectStakeHolders(cmd.Workflow.Data.ProjectPuids);
                    }
                    break;
                case WorkflowRejectedEvent cmd:
                    // A full reject always appends the receipt explanation. A partial reject
                    // passes false, so it appends only when the audit data is a Delayed
                    // receipt.
                    await AppendSubmitMessage(cmd.Workflow, !cmd.IsPartialReject);
                    await Handle(cmd);
                    await LogWorkflowStepEndAsync(cmd.Workflow.Id, cmd.StepId, cmd.CreatedOn);
                    if (cmd.Workflow.AuditType.ShouldRefreshProjectIndex())
                    {
                        RefreshProjectStakeHolders(cmd.Workflow.Data.ProjectPuids);
                    }
                    break;
                case ChatRepliedEvent cmd:
                    await Handle(cmd);
                    break;
                case ChatStatusChangedEvent cmd:
                    await Handle(cmd);
                    break;
                case WorkflowLog cmd:
                    // No workflow is passed, so SaveLog skips the status sync and loads the audit
                    // itself to decide on connected copies.
                    await SaveLog(cmd);
                    break;
                case CopyApprovalHistoryCommand cmd:
                    await CopyAuditLogAsync(cmd.OldWorkflowId, cmd.NewWorkflowId);
                    break;
                case WorkflowStepToApproveEvent cmd:
                    await LogWorkflowStepChangeAsync(cmd.Workflow);
                    break;
            }
        }

        /// <summary>
        /// Stamps EndOn on every WorkflowStepLog row that matches both the step and the audit. If
        /// no row matches, nothing changes.
        /// </summary>
        private async Task LogWorkflowStepEndAsync(string auditId,string stepId, DateTime now)
        {
            await _db.GetConnection("Default").Where<WorkflowStepLog>(log => log.StepId == stepId && log.AuditId == auditId)
                .
                Set(log => log.EndOn, now)
                .UpdateAsync();
        }

        /// <summary>
        /// Saves the audit row first, so its current step is stored even when it has no flow. It
        /// then closes the previous step's timing row and inserts a row for the new step.
        /// </summary>
        private async Task LogWorkflowStepChangeAsync(AuditInfo workflow)
        {
            using var conn = _db.GetConnection("Default");

            //更新业务单据当前审批步骤
            await conn.UpdateAsync(workflow);
            var flow = workflow.Flow;
            // Without a flow there are no steps to time, so only the audit update above takes
            // effect.
            if (flow == null)
                return;

            //最新的审批步骤
            var currentStep = flow.GetStep();

            //当不是第一步时更新上一步
            //当第一步时为加审，无需更新
            if (flow.Current > 0)
            {
                // Example: with Current = 2, the step at index 1 is closed with EndOn equal to
                // step 2's StartOn. If that step has no row yet, one is inserted from its own
                // StartOn.
                var prevStep = flow.GetStep(flow.Current - 1);
                var prevLog = await conn.Where<WorkflowStepLog>(log => log.AuditId == workflow.Id && log.StepId == prevStep!.Id)
                    .FirstOrDefaultAsync();
                if (prevLog != null)
                {
                    //为上一次审批步骤添加结束时间 为当前审批步骤开始时间
                    prevLog.EndOn = currentStep.StartOn;
                    await conn.UpdateAsync(prevLog);
                }
                else
                {
                    prevLog = new WorkflowStepLog()
                    {
                        AuditId = workflow.Id,
                        StepId = prevStep!.Id,
                        StepName = prevStep!.Name,
                        StartOn = prevStep!.StartOn,
                        EndOn = currentStep.StartOn
                    };
                    await conn.InsertAsync(prevLog);
                }
            }

            //添加最新审批步骤记录
            var currentLog = new WorkflowStepLog()
            {
                AuditId = workflow.Id,
                StepId = currentStep.Id,
                StepName = currentStep.Name,
                StartOn = currentStep.StartOn,
                EndOn = currentStep.EndedOn,
            };
            await conn.InsertAsync(currentLog);
        }

        /// <summary>
        /// Copies every workflow_log row of the source audit to the target in a single INSERT ...
        /// SELECT, keeping all listed columns except audit_id. The id column is not listed, so each
        /// copy gets the table's default id. The copies go in as raw SQL and do not pass through
        /// SaveLog, so they trigger no status sync or notification.
        /// </summary>
        private async Task CopyAuditLogAsync(string sourceAuditId, string targetAuditId) 
        {
            const string sql = @"
                insert into workflow_log (
                    user_id,
                    user_name,
                    operated_on,
                    operation,
                    operation_type,
                    is_deleted,
                    step_name,
                    step_id,
                    audit_id,
                    content,
                    remark,
                    is_from_mobile,
                    data)
                (select
                    user_id,
                    user_name,
                    operated_on,
                    operation ,
                    operation_type,
                    is_deleted,
                    step_name ,
                    step_id,
                    @NewWorkflowId as audit_id,
                    content,
                    remark,
                    is_from_mobile,
                    data
                from workflow_log t where t.audit_id = @OldWorkflowId)";
            await _db.GetConnection("Default").ExecuteAsync(sql, new
            {
                OldWorkflowId = sourceAuditId,
                NewWorkflowId = targetAuditId
            });
        }

        /// <summary>
        /// 获取驳回重新提交的附加消息
        /// </summary>
        async Task AppendSubmitMessage(AuditInfo workflow, bool isReject = false)
        {
            // A null workflow makes this a no-op, so callers may pass it without a check.
            if (workflow is null) return;

            var message = string.Empty;
            if (workflow.AuditType.IsReceiptType())
            {
                var data = workflow.Data.ReceiptData;
                var auditData = workflow.Data.AuditData;
                if (isReject || (auditData is { ReceiptType: ReceiptCompleteType.Delayed }))
                {
                    // With no ReceiptData, or a blank ReceiptExplain, the message stays empty and
                    // the early return below skips every update.
                    message = data?.ReceiptExplain ?? String.Empty;
                }

                if (String.IsNullOrEmpty(message)) return;

                using var conn = _db.GetConnection("Default");
                // Ordering by OperatedOn descending with Limit(1) picks the latest submission. For
                // a resubmitted workflow, earlier submit entries keep their text.
                var log = await conn.Where<WorkflowLog>(log =>
                        log.AuditId == workflow!.Id && log.StepName == "开始" && log.Operation == "提交")
                    .OrderByDescing(log => log.OperatedOn)
                    .Limit(1)
                    .FirstOrDefaultAsync();
                if (log is { })
                {
                    log.Content = $@"{log.Content};{message}";
                    await conn.UpdateAsync(log);
                }

                // IsReceiptType(false) is a separate check from the one above, so some receipt
                // types update only their own submit entry. The main audit is not notified here;
                // the Handle call that follows notifies it through SaveLog.
                if (workflow.AuditType.IsReceiptType(false) && workflow.ConnectedAuditIds is { } &&
                    workflow.ConnectedAuditIds.Any())
                {
                    foreach (var connectId in workflow.ConnectedAuditIds)
                    {
                        log = await conn.Where<WorkflowLog>(log =>
                                log.AuditId == connectId && log.StepName == "开始" && log.Operation == "提交")
                            .OrderByDescing(log => log.OperatedOn)
                            .Limit(1)
                            .FirstOrDefaultAsync();
                        if (log is null) continue;
                        log.Content = $@"{log.Content}:{message}";
                        await conn.UpdateAsync(log);
                        NotifyWorkflowChanged(connectId, log.Operation, log.OperationType);
                    }
                }
            }
        }

        /// <summary>
        /// Blocks until the event is published. A failed publish throws out of Wait, and OnApply
        /// catches and logs it.
        /// </summary>
        void RefreshProjectStakeHolders(string[] puids)
        {
            _eventBus.PublishAsync(new RefreshProjectStakeHoldersEvent(puids)).Wait();
        }

        /// <summary>
        /// Builds the opening content of a submit entry from the audit type. Only ProjectReceipt
        /// reads the workflow's data; types not listed get an empty string.
        /// </summary>
        static string GetSubmitMessage(AuditInfo workflow)
        {
            var auditData = workflow.Data;
            switch (workflow.AuditType)
            {
                case AuditType.ProjectReceipt:
                    // FirstOrDefault with `!` assumes a ProjectReceipt workflow carries at least
                    // one project. With none, reading FinalEndOn throws.
                    var project = workflow.Data.Projects.FirstOrDefault()!;
                    var msg = GetReceiptMessage(auditData.ReceiptData!, project.FinalEndOn);
                    return msg;
                case AuditType.ProcessSchedule:
                    return "申请完成";
                case AuditType.ProjectIssue:
                    return "申请下发";
                case AuditType.ProjectChange:
                    return "申请变更";
                default:
                    return String.Empty;
            }
        }

        /// <summary>
        /// Returns the cancel or delay wording for a receipt. A null CompleteType, or any value
        /// other than Delayed or Cancelled, falls through to the completion text.
        /// </summary>
        static string GetReceiptMessage(WorkflowReceiptData data, LocalDate originDate)
        {
            if (data.CompleteType is { } type)
            {
                switch (type)
                {
                    case ReceiptCompleteType.Delayed:
                        var originDateStr = originDate.ToDateString();
                        var delayDateStr = data.DelayEndTime.ToDateString();
                        //提前
                        if (originDate > data.DelayEndTime)
                        {
                            return $@"根据项目安排，{"项目"}由 {originDateStr} 提前至 {delayDateStr}";
                        }

                        return $@"申请{"项目"}由 {originDateStr} 延期至 {delayDateStr}";
                    case ReceiptCompleteType.Cancelled:
                        return "申请项目取消";
                }
            }

            return "申请项目完成";
        }

        /// <summary>
        /// The submit entry is written under the "开始" step. It takes the first step's id, which is
        /// null when the flow has no steps.
        /// </summary>
        public async Task Handle(WorkflowSubmittedEvent notification)
        {
            var workflow = notification.Workflow;
            var log = new WorkflowLog()
            {
                AuditId = workflow.Id,
                UserId = notification.UserId,
                UserName = await _identityService.GetUserNameAsync(notification.UserId),
                StepName = "开始",
                StepId = workflow.Flow.Steps.FirstOrDefault()?.Id,
                Operation = WorkflowActionType.Submit.GetDescription(),
                OperationType = WorkflowActionType.Submit,
                Content = GetSubmitMessage(workflow),
                OperatedOn = notification.CreatedOn,
                IsFromMobile = notification.IsFromMobile
            };

            // A remark is appended after ';'. When GetSubmitMessage returned empty, the content
            // then starts with ';'.
            if (!string.IsNullOrWhiteSpace(notification.Remark))
                log.Content += $";{notification.Remark}";

            await SaveLog(log, workflow);
        }

        /// <summary>
        /// StepId is left unset for recalls, so the entry ties to the step only by StepName.
        /// </summary>
        public async Task Handle(WorkflowRecalledEvent notification)
        {
            var workflow = notification.Workflow;
            var log = new WorkflowLog()
            {
                AuditId = workflow.Id,
                UserId = notification.UserId,
                UserName = await _identityService.GetUserNameAsync(notification.UserId),
                StepName = notification.StepName,
                Operation = notification.Operation,
                OperationType = WorkflowActionType.Recall,
                Content = notification.Remark,
                OperatedOn = notification.CreatedOn,
                IsFromMobile = notification.IsFromMobile
            };

            await SaveLog(log,workflow);
        }

        public async Task Handle(WorkflowUserApprovalledEvent notification)
        {
            var workflow = notification.Workflow;

            var log = new WorkflowLog()
            {
                AuditId = workflow.Id,
                UserId = notification.UserId,
                UserName = await _identityService.GetUserNameAsync(notification.UserId),
                StepName = notification.StepName,
                StepId = notification.StepId,
                Operation = notification.Operation,
                OperationType = notification.IsDirectEndFlow ? WorkflowActionType.ApprovalEndFlow : WorkflowActionType.Approval,
                Content = notification.Remark,
                OperatedOn = notification.CreatedOn,
                IsFromMobile = notification.IsFromMobile
            };

            await SaveLog(log, workflow);
        }

        public async Task Handle(WorkflowRejectedEvent notification)
        {
            var workflow = notification.Workflow;

            // The entry is credited to the current handler when one is set, otherwise to the
            // acting user. This pattern repeats in the abandon and transfer handlers.
            var userId = notification.CurrentProcessPersonId ?? notification.UserId;
            var log = new WorkflowLog()
            {
                AuditId = workflow.Id,
                UserId = userId,
                UserName = await _identityService.GetUserNameAsync(userId),
                StepName = notification.StepName,
                StepId = notification.StepId,
                OperationType = WorkflowActionType.Reject,
                Operation = notification.Operation,
                Content = notification.Remark,
                OperatedOn = notification.CreatedOn,
                IsFromMobile = notification.IsFromMobile
            };

            // When an archived copy of the audit exists, a link to its read page is added to the
            // content.
            if (!String.IsNullOrWhiteSpace(notification.ArchiveAuditId))
            {
                log.AddLink(log.Content, PageUrl.GetWorkflowReadUrl(workflow.AuditType, notification.ArchiveAuditId, workflow.DataKey, true), "查看驳回详情");
            }

            await SaveLog(log,workflow);
            
            //驳回至结束
            if (workflow.IsDeleted)
            {
                await _db.GetConnection("Default").InsertAsync(new WorkflowLog()
                {
                    AuditId = workflow.Id,
                    UserId = "--",
                    UserName = "--",
                    StepName = "结束",
                    OperationType = WorkflowActionType.Reject,
                    Operation = notification.Operation,
                    Content = String.Empty,
                    OperatedOn = notification.CreatedOn,
                    IsFromMobile = notification.IsFromMobile
                });
            }
        }

        public async Task Handle(WorkflowAbandonedEvent notification)
        {
            var workflow = notification.Workflow;

            var userId = notification.CurrentProcessPersonId ?? notification.UserId;
            var log = new WorkflowLog()
            {
                AuditId = workflow.Id,
                UserId = userId,
                UserName = await _identityService.GetUserNameAsync(userId),
                StepName = notification.StepName,
                StepId = notification.StepId,
                Operation = notification.Operation,
                OperationType = WorkflowActionType.Abandon,
                Content = notification.Remark,
                OperatedOn = notification.CreatedOn,
                IsFromMobile = notification.IsFromMobile
            };

            await SaveLog(log,workflow);
        }

        /// <summary>
        /// Writes the closing "结束" entry under the placeholder user "--". A non-blank delay message
        /// turns it into a Delay entry with a link to the workflow's own read page; otherwise it is
        /// a plain Approval.
        /// </summary>
        public async Task Handle(WorkflowApprovalledEvent notification)
        {
            var workflow = notification.Workflow;
            var msg = GetDelayReceiptMessage(workflow);
            var isDelay = !String.IsNullOrWhiteSpace(msg);
            var log = new WorkflowLog()
            {
                AuditId = workflow.Id,
                UserId = "--",
                UserName = "--",
                StepName = "结束",
                Operation = isDelay ? "延期" : "完成",
                OperationType = isDelay ? WorkflowActionType.Delay : WorkflowActionType.Approval,
                Content = msg,
                OperatedOn = notification.CreatedOn,
                IsFromMobile = notification.IsFromMobile
            };
            if (isDelay)
            {
                log.AddLink(msg, PageUrl.GetWorkflowReadUrl(workflow.AuditType, workflow.Id, workflow.DataKey, true), "查看延期详情");
            }
            await SaveLog(log, workflow);
        }

        /// <summary>
        /// Returns text only for a receipt-type workflow whose AuditData.ReceiptType is Delayed. A
        /// null DelayEndTime leaves the date slot in the text empty.
        /// </summary>
        static string GetDelayReceiptMessage(AuditInfo workflow)
        {
            var data = workflow.Data;
            if (workflow.AuditType.IsReceiptType() && data is { })
            {
                if (data.AuditData?.ReceiptType == ReceiptCompleteType.Delayed)
                {
                    var delay = data?.AuditData?.DelayEndTime?.ToDateString();
                    return $@"请于{delay}前继续回执;";
                }
            }

            return String.Empty;
        }

        public async Task Handle(WorkflowTransferedEvent notification)
        {
            var workflow = notification.Workflow;

            // The entry's user is the current handler. The transfer target is resolved separately
            // from notification.Account, which is also kept in Remark.
            var userId = notification.CurrentProcessPersonId ?? notification.UserId;
            var userName = await _identityService.GetUserNameAsync(userId);
            var transferToUserName = await _identityService.GetUserNameAsync(notification.Account);

            // Reviewing status uses the approver wording; any other status uses the
            // receipt-handler wording.
            var originName = workflow.Status == AuditStatus.Reviewing ? "原审批人" : "原回执人";
            // The original person is named only when a handler is set and differs from the acting
            // user. Example: handler B, user A, target C gives "原审批人: A's name; 接收人: C's name".
            // With a non-blank remark, "; " and the remark follow.
            var transferMessage = !String.IsNullOrWhiteSpace(notification.CurrentProcessPersonId) && notification.CurrentProcessPersonId != notification.UserId
                ? $@"{originName}: {await _identityService.GetUserNameAsync(notification.UserId)}; "
                : string.Empty;

            var log = new WorkflowLog()
            {
                AuditId = workflow.Id,
                UserId = userId,
                UserName = userName,
                StepName = notification.StepName,
                StepId = notification.StepId,
                Operation = notification.Operation,
                OperationType = workflow.Status.IsUnSubmitted() ? WorkflowActionType.WorkflowTransfer : WorkflowActionType.Transfer,
                Remark = notification.Account,
                Content = String.IsNullOrWhiteSpace(notification.Remark) ? transferMessage + $"接收人: {transferToUserName}" : $"{transferMessage}接收人: {transferToUserName}; {notification.Remark}",
                OperatedOn = notification.CreatedOn,
                IsFromMobile = notification.IsFromMobile
            };

            // Transfers of an unsubmitted workflow are stored as WorkflowTransfer and are not
            // copied to connected audits.
            await SaveLog(log,workflow,!workflow.Status.IsUnSubmitted());
        }

        public async Task Handle(ChatRepliedEvent notification)
        {
            var chat = notification.ChatInfo;

            // InitAtPersons runs before AtPersons is read, because the intersection below depends
            // on it.
            chat.InitAtPersons();
            var message = chat.LatestMessage;
            // The message counts as the sender's when it comes from the chat's creator. In that
            // case the people named are the chat's mentions that the message also mentions,
            // matched by PersonItemComparer. A reply names the creator.
            var isSender = message.SenderId == chat.CreatedBy;
            var persons = isSender 
                ? chat.AtPersons.Intersect(message.AtPersons, new PersonItemComparer())
                : new PersonItem[] {new PersonItem(){ Name = chat.CreatedByName, UserId = chat.CreatedBy}};
            var content = persons.Any() ? $"沟通『{String.Join(",", persons.Select(p => p.Name))}』;{message.Message}" : message.Message;
            // The step id is taken from the log entry the chat hangs on. A missing entry gives a
            // null StepId.
            var stepId = await _db.GetConnection("Default").ExecuteScalarAsync<string>("select step_id from workflow_log where id=@LogId", new
            {
                LogId = notification.WorkflowLogId
            });
            var log = new WorkflowLog()
            {
                AuditId = chat.AuditId,
                UserId = message.SenderId,
                UserName = message.SenderName,
                StepName = isSender ? "沟通人" : "被沟通人",
                StepId = stepId,
                Operation = isSender ? "沟通" : "回复沟通",
                OperationType = isSender ? WorkflowActionType.Chat : WorkflowActionType.ReplyChat,
                Content = content,
                OperatedOn = notification.CreatedOn,
                Remark = (isSender ? chat.Id : notification.WorkflowLogId.ToString()) +" "+ String.Join(",", persons.Select(p => p.UserId)),
                IsFromMobile = notification.IsFromMobile
            };

            await SaveLog(log);
        }

        public async Task Handle(ChatStatusChangedEvent notification)
        {
            var chat = notification.ChatInfo;
            // Only a cancellation is logged; every other status change is ignored.
            if (chat.Status == ChatStatus.Cancelled)
            {
                // The id column is cast to text because CallApprovalId is compared as a string.
                var stepId = await _db.GetConnection("Default").ExecuteScalarAsync<string>("select step_id from workflow_log where id::text=@LogId", new
                {
                    LogId = notification.CallApprovalId
                });
                var log = new WorkflowLog()
                {
                    AuditId = chat.AuditId,
                    UserId = notification.UserId,
                    UserName = chat.CreatedByName,
                    StepName = "沟通人",
                    StepId = stepId,
                    Operation = "取消沟通",
                    OperationType = WorkflowActionType.CancelChat,
                    Content = string.Empty,
                    OperatedOn = notification.CreatedOn,
                    Remark = notification.CallApprovalId,
                    IsFromMobile = notification.IsFromMobile
                };
                // If UpdateCallLog finds the original chat entry, Remark is pointed at that
                // entry's id. Otherwise it keeps CallApprovalId.
                var logId = await UpdateCallLog(chat);
                if (logId > 0)
                {
                    log.Remark = logId.ToString();
                }

                await SaveLog(log);
            }
        }

        /// <summary>
        /// Central write path. It inserts the row, syncs task_info and notifies, then mirrors the
        /// row onto connected audits. Any exception from the sync propagates up to OnApply.
        /// </summary>
        async Task SaveLog(WorkflowLog log, AuditInfo? workflow = null,bool syncConnectedAudits = true)
        {
            using var conn = _db.GetConnection("Default");
            await conn.InsertAsync(log);

            // A null workflow gives null, which the ?? turns into false. So the sync runs only
            // when a workflow was passed and is not deleted.
            if (!workflow?.IsDeleted ?? false)
            {
                await SyncWorkflowStatus(log.AuditId);
            }

            NotifyWorkflowChanged(log.AuditId, log.Operation, log.OperationType, workflow);

            //将审批记录复制到签证或者联系单
            workflow ??= await conn.GetAsync<AuditInfo>(log.AuditId);
            if (syncConnectedAudits && workflow is { } && workflow.AuditType.IsReceiptType(false) && workflow.ConnectedAuditIds is { } &&
                workflow.ConnectedAuditIds.Any())
            {
                foreach (var connectId in workflow.ConnectedAuditIds)
                {
                    // Each connected audit gets a mapped copy of the row with only AuditId
                    // replaced.
                    var connectLog = log.FastMapTo<WorkflowLog>();
                    connectLog.AuditId = connectId;
                    await conn.InsertAsync(connectLog);
                    // Deleted workflows still get the copied row but skip the flow copy, the sync
                    // and the notification.
                    if (workflow.IsDeleted) continue;
                    // Copies the source audit's flow column onto the connected audit, so both
                    // report the same steps before the status sync reads them.
                    await conn.ExecuteAsync(
                        @"update audit_info ai set flow=ai2.flow from audit_info ai2 where ai.Id=@TargetId and ai2.id=@SourceId",
                        new
                        {
                            TargetId = connectId,
                            SourceId = log.AuditId
                        });
                    await SyncWorkflowStatus(connectId);
                    NotifyWorkflowChanged(connectId, log.Operation, log.OperationType);
                }
            }
        }

        /// <summary>
        /// Cuts matching "沟通" remarks down to their first space-separated token, then looks up the
        /// row whose remark equals the chat id. Example: "c1 u1,u2" becomes "c1". A blank chat id,
        /// or no matching row, returns 0.
        /// </summary>
        async Task<int> UpdateCallLog(ChatInfo chat)
        {
            if (!chat.Id.IsNullOrWhiteSpace())
            {
                var data = new
                {
                    Id = chat.Id
                };
                await _db.GetConnection("Default").ExecuteAsync(
                    @"update workflow_log set remark=split_part(remark,' ',1) where split_part(remark,' ',1) = @Id and operation ='沟通' ",
                    data);
                var logId = await _db.GetConnection("Default").ExecuteScalarAsync<int>(
                    @"select id from workflow_log where remark=@Id and operation ='沟通' ",
                    data);
                return logId;
            }

            return 0;
        }

        /// <summary>
        /// Loads the audit synchronously when none is given. An audit that cannot be found produces
        /// the log line but no event.
        /// </summary>
        void NotifyWorkflowChanged(string workflowId, string operation, WorkflowActionType? operationType, AuditInfo? workflow = null)
        {
            _logger.LogInformation("移动端工作流更新 {workflowId}", workflowId);

            workflow ??= _db.GetConnection("Default").Get<AuditInfo>(workflowId);
            if (workflow is null) return;

            _eventBus.PublishAsync(new WorkflowChangedEvent()
            {
                AuditId = workflowId,
                Title = workflow.Title,
                Status = workflow.Status,
                Type = workflow.AuditType,
                Operation = operation,
                OperationType = operationType
            }).Wait();
        }

        /// <summary>
        /// Reads the audit and updates its task_info row in one transaction, so the status and
        /// handlers written match the flow that was read.
        /// </summary>
        async Task SyncWorkflowStatus(string workflowId)
        {
            using var conn = _db.GetConnection("Default");
            conn.Open();
            using var trans = conn.BeginTransaction();
            try
            {
                var workflow = await conn.GetAsync<AuditInfo>(workflowId, trans);
                var flow = workflow.Flow;
                var person = await _identityService.GetUserAsync(workflow.ResponsiblePerson);
                var processPerosn = new HandlerPerson()
                {
                    UserId = person.UserId,
                    Name = person.Name
                };
                // The current handler defaults to the responsible person. With steps present, it
                // becomes the first person in the current step who has not yet audited. If there
                // is none, empty strings are written. Example: Current = 1 reads the second step.
                if (flow is { } && flow.Steps.Any())
                {
                    //获取当前审批步骤任务是否分配给其他人
                    var currentStep = flow.Steps.ElementAt(flow.Current);
                    processPerosn = currentStep.Persons?.FirstOrDefault(p => !p.HasAudited());
                }

                await conn.ExecuteAsync(@"
                    update task_info
                    set
                        audit_status=@Status,
                        responsible_person=@ResponsiblePersonId,
                        responsible_person_name=@ResponsiblePersonName,
                        current_process_person=@CurrentProcessPersonId,
                        current_process_person_name=@CurrentProcessPersonName
                    where audit_id=@WorkflowId
                ", new
                {
                    Status=workflow.Status,
                    WorkflowId = workflow.Id,
                    ResponsiblePersonId = person.UserId,
                    ResponsiblePersonName = person.Name,
                    CurrentProcessPersonId = processPerosn?.UserId ?? string.Empty,
                    CurrentProcessPersonName = processPerosn?.Name ?? string.Empty,
                },trans);
                trans.Commit();
            }
            catch (Exception ex)
            {
                // The transaction is rolled back and the exception rethrown, so SaveLog stops
                // before notifying and copying.
                trans.Rollback();
                _logger.LogError("工作流数据同步异常: {@ex}", ex);
                throw;
            }
        }

        /// <summary>
        /// Any failure in ProcessMessage is logged and not rethrown, so the completion log line is
        /// still written and the actor keeps processing messages.
        /// </summary>
        public override async Task OnApply(object message, IContext context)
        {
            _logger.LogInformation("{actor} 开始记录审批日志 {@message}", ActorId, message);
            try
            {
                await ProcessMessage(message);
            }
            catch (Exception ex)
            {
                _logger.LogError("审批日志记录出错: {@ex}", ex);
            }
            _logger.LogInformation("{actor} 完成记录审批日志", ActorId);
        }
    }
}
