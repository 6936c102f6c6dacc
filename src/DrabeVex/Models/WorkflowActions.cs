/*
 * Works out which actions a user may take on an approval workflow, based on its status, its
 * current step and who the user is. Deleted workflows leave every flag false, and connected ones
 * allow only the detail view. Reviewing workflows derive chat, approve, reject, transfer and
 * recall from the current step's persons, while other workflows allow at most a transfer. Edit
 * rights are decided last, by a rule shared by all branches.
 */
using System.ComponentModel;
using System.Linq;

namespace DrabeVex.Models;

public class WorkflowActions
{
    public WorkflowActions(AuditModel workflow, string currentUser, bool isCareCurrentUser)
    {
        var steps = workflow.Flow;
        var status = workflow.Status;
        if (workflow.IsDeleted)
        {
            return;
        }

        if (workflow.IsConnected)
        {
            IsDetail = true;
            IsCanEdit = false;
            IsCanRecall = false;
            return;
        }
        if (steps != null && steps.Steps.Any() && status is AuditStatus.Reviewing)
        {
            // Flow.Current is used as an index into Steps. It must be in range, or ElementAt
            // throws.
            var step = steps.Steps.ElementAt(steps.Current);
            if (step.Persons != null)
            {
                var isChatRelatedUser = step.Persons.Any(p => p.UserId == currentUser);
                var isChatting = workflow.IsChatting(isCareCurrentUser, currentUser);
                IsCanChat = isChatRelatedUser && !isChatting;
                IsCanCancelChat = isChatRelatedUser && isChatting;

                // isHandler needs the user to be on the current step with Pending status.
                // isBeProcess is true if anyone on the step is chatting, which blocks rejection.
                var isHandler = step?.Persons.Any(p => p.UserId == currentUser && p.Status == WorkflowStepStatus.Pending) == true;
                var isBeProcess = step?.Persons.Any(p => p.IsChatting) == true;
                IsCanReject = status is AuditStatus.Reviewing && isHandler && !isBeProcess;
                // Approval depends on IsCanChat, so it is false while the user is chatting.
                IsCanApproval = status is AuditStatus.Reviewing && isHandler && IsCanChat;
                // Because && binds tighter than ||, the parentheses accept either a pending
                // handler in review or the responsible person on an unsubmitted workflow. Either
                // case also needs IsCanChat.
                IsCanTransfer = (status is AuditStatus.Reviewing && isHandler ||
                    status.IsUnSubmitted() && currentUser == workflow.ResponsiblePerson) && IsCanChat;
                IsCanRecall = status is AuditStatus.Reviewing && currentUser == workflow.ResponsiblePerson && !isChatting;
                IsDetail = IsDetailPage(workflow, currentUser);
            }
        }
        else
        {
            IsCanChat = false;
            IsCanReject = false;
            IsCanApproval = false;
            IsCanRecall = false;
            // Outside review, only the responsible person may transfer an unsubmitted receipt-type
            // workflow with no connected audits. A null ConnectedAuditIds counts as having none.
            IsCanTransfer = status.IsUnSubmitted() && currentUser == workflow.ResponsiblePerson && workflow.AuditType.IsReceiptType(true) && workflow.ConnectedAuditIds?.Any() != true;
            IsDetail = IsDetailPage(workflow, currentUser);
        }
        IsCanEdit = status.IsUnSubmitted() && currentUser == workflow.ResponsiblePerson;
    }

    //仅转交
    public WorkflowActions(bool isCanTransfer)
    {
        IsCanTransfer = isCanTransfer;
    }

    public WorkflowActions()
    {
    }

    /// <summary>
    /// Returns true for the detail page when the workflow is deleted, when it is someone else's
    /// unsubmitted workflow, when the current step is already approved, or when the user is absent
    /// from the step or has already audited.
    /// </summary>
    private static bool IsDetailPage(AuditModel workflow, string currentUser)
    {
        if (workflow.IsDeleted)
        {
            return true;
        }
        if (workflow.Status.IsUnSubmitted())
        {
            return workflow.ResponsiblePerson != currentUser;
        }
        if (workflow.Status is AuditStatus.Reviewing)
        {
            var currentStep = workflow.Flow.Steps.ElementAt(workflow.Flow.Current);
            if (currentStep.IsApproved())
            {
                return true;
            }
            var currentPerson = currentStep.Persons.Find(p => p.UserId == currentUser);
            // A user who is not on the current step gets true through the ?? fallback.
            return currentPerson?.HasAudited() ?? true;
        }
        return true;
    }

    public bool IsCanChat { get; set; }

    public bool IsCanCancelChat { get; set; }

    public bool IsCanTransfer { get; set; }

    public bool IsCanApproval { get; set; }

    public bool IsCanReject { get; set; }

    public bool IsCanEdit { get; set; }

    public bool IsCanRecall { get; set; }

    public bool IsCanSplit { get; set; }

    /// <summary>
    /// 详情页判断条件
    /// </summary>
    [Description("详情页判断条件")]
    public bool IsDetail { get; set; }

    /// <summary>
    /// Returns a new instance on each call, with every flag false.
    /// </summary>
    public static WorkflowActions Default => new();
}
