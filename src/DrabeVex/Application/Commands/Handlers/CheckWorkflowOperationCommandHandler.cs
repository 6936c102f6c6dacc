/*
 * Validates whether a workflow action may run on a form and throws PreconditionException on any
 * failure, mostly with Forbidden. On success it returns nothing. Checks run in order: the form
 * must exist, then a status rule per action, then a repeat-of-the-last-log check, then the
 * responsible-person rule for unsubmitted forms, and finally the approver checks for Reviewing
 * forms.
 */
using System.Net;
using Dapper;
using MediatR;
using DrabeVex.Application.Exceptions;
using DrabeVex.Application.Interfaces;
using DrabeVex.Data;
using DrabeVex.Database;
using DrabeVex.Domain;

namespace DrabeVex.Application.Commands.Handlers;

public class CheckWorkflowOperationCommandHandler : IRequestHandler<CheckWorkflowOperationCommand>
{
    private readonly IDbContext _db;
    private readonly IIdentityService _identityService;
    public CheckWorkflowOperationCommandHandler(IDbContext db, IIdentityService identityService)
    {
        _identityService = identityService;
        _db = db;
    }

    public async Task Handle(CheckWorkflowOperationCommand request, CancellationToken cancellationToken)
    {
        using var conn = _db.GetConnection();
        // The log is sorted newest first, so QueryFirstOrDefault below yields the latest entry.
        const string sql = "select * from workflow_log where audit_id =@WorkflowId order by operated_on desc";

        var workflow = await conn.GetAsync<AuditInfo>(request.Id);

        if (workflow == null)
        {
            throw new PreconditionException($"审批单不存在", HttpStatusCode.Forbidden);
        }

        var status = workflow.Status;
        var isRecall = request.Action == WorkflowActionType.Recall;

        // True means the current status forbids the action.
        var exists = false;

        switch (request.Action)
        {
            case WorkflowActionType.Submit:
                exists = !status.IsUnSubmitted();
                break;
            case WorkflowActionType.Approval:
                exists = status != AuditStatus.Reviewing;
                // When the caller sends its copy of the flow, the steps before the current one are
                // compared with the stored ones. If they differ, the caller must refresh.
                if (!exists && request.Flow != null)
                {
                    var currentStep = workflow.Flow.Current;
                    var leftSteps = request.Flow.GetPrevSteps(currentStep);
                    var rightSteps = workflow.Flow.GetPrevSteps(currentStep);
                    if (leftSteps != rightSteps)
                    {
                        throw new PreconditionException($"当前审批流程数据已变更，请刷新页面后再试");
                    }
                  
                }
                break;
            case WorkflowActionType.Transfer:
                exists = status is AuditStatus.Rejected or AuditStatus.Abandoned;
                // For an unsubmitted form, a transfer needs the responsible person as either the
                // caller or the current processor.
                if (status.IsUnSubmitted()
                    && request.UserId != workflow.ResponsiblePerson
                    && request.CurrentProcessPersonId != workflow.ResponsiblePerson)
                {
                    throw new PreconditionException("当前审批单处于未提交状态，非责任人不能进行转办操作",
                        HttpStatusCode.Forbidden);
                }

                CheckDuplicateTransfer(workflow, request.TransferToUserId);
                break;
            case WorkflowActionType.Reject:
            case WorkflowActionType.Recall:
                exists = status != AuditStatus.Reviewing;
                break;
            // Other actions skip the status rule.
            default:
                break;
        }

        if (exists)
        {
            var errorFormat =
                $"当前审批单处于{EnumHelper.GetDescription(status)}状态，不能进行{EnumHelper.GetDescription(request.Action)}操作";
            throw new PreconditionException(errorFormat, HttpStatusCode.Forbidden);
        }

        var lastRecord = await conn.QueryFirstOrDefaultAsync<WorkflowLog>(sql,
            new { WorkflowId = request.Id });
        // A repeat is the latest log having the same operation, by the caller or the current
        // processor.
        if (lastRecord != null
            && lastRecord.Operation == request.Action.GetDescription())
        {
            if (lastRecord.UserId == request.UserId || lastRecord.UserId == request.CurrentProcessPersonId)
            {
                var isAdmin = await IsAdmin(lastRecord.UserId);
                var isTransferAction = request.Action == WorkflowActionType.Transfer;
                var isTransferToSameUser = isTransferAction && lastRecord.Remark == request.TransferToUserId;
                // && binds before ||. For example, a non-admin repeating an approval throws, while
                // an admin repeating it passes. A transfer throws only when the last transfer's
                // Remark already names the same target, admin or not.
                var isTransferToUserErrored = !isAdmin && !isTransferAction || isTransferToSameUser;
                if (isTransferToUserErrored)
                {
                    throw new PreconditionException($"流程已{EnumHelper.GetDescription(request.Action)}",
                        HttpStatusCode.Forbidden);
                }
            }
        }

        // Only the responsible person may act on an unsubmitted form, either as the caller or,
        // for a transfer, as the current processor.
        if (workflow.Status.IsUnSubmitted() && workflow.ResponsiblePerson != request.UserId
            && !(request.Action == WorkflowActionType.Transfer
                 && workflow.ResponsiblePerson == request.CurrentProcessPersonId))
        {
            throw new PreconditionException("用户身份已过期，请刷新页面后再试", HttpStatusCode.Forbidden);
        }


        // Recall is limited to the responsible person. Every other action needs the caller to be a
        // Pending person of the current step.
        if (workflow.Status == AuditStatus.Reviewing)
        {
            var flow = workflow.Flow;
            if (flow == null || flow.Steps == null || !flow.Steps.Any())
            {
                throw new PreconditionException("审批流程不能为空", HttpStatusCode.Forbidden);
            }

            if (isRecall && workflow.ResponsiblePerson != request.UserId)
            {
                throw new PreconditionException("用户身份已过期，请刷新页面后再试", HttpStatusCode.Forbidden);
            }
            
            // Apart from recall, the caller must be a Pending approver of the current step.
            var users = flow.Steps.ElementAt(flow.Current).Persons;
            if (!users.Any(p => p.Status == WorkflowStepStatus.Pending && p.UserId == request.UserId)
                && !isRecall)
            {
                throw new PreconditionException("流程已审批", HttpStatusCode.Forbidden);
            }
        }
    }
    /// <summary>
    /// Rejects a transfer whose target already holds the form: the responsible person while
    /// unsubmitted, or any person of the current step while Reviewing.
    /// </summary>
    private static void CheckDuplicateTransfer(AuditInfo workflow, string transferToUserId)
    {
        if (workflow.Status.IsUnSubmitted() && transferToUserId == workflow.ResponsiblePerson)
        {
            throw new PreconditionException("转办接收人已是当前流程责任人，无需转办",
                HttpStatusCode.Forbidden);
        }

        if (workflow.Status == AuditStatus.Reviewing)
        {
            var currentUsers = workflow.Flow.Steps.ElementAt(workflow.Flow.Current).Persons;
            if (currentUsers.Any(u => u.UserId == transferToUserId))
            {
                throw new PreconditionException("转办接收人已是当前节点审批人，无需转办",
                    HttpStatusCode.Forbidden);
            }
        }
    }

    /// <summary>
    /// An unknown user counts as not admin.
    /// </summary>
    private async Task<bool> IsAdmin(string userId)
    {
        return (await _identityService.GetUserAsync(userId))?.IsAdmin() ?? false;
    }

}
