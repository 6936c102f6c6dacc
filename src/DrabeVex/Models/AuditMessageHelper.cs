/*
 * Builds the default approval comment for a workflow step, and adds two extension checks that
 * compare a workflow's audit data with its original. For receipt-type audits it composes a
 * receipt-change message and a quality-score message, joined with ';'. When both are empty, or for
 * other audit types, it falls back to the plain default. That default is the agreement text when
 * no remark is given; with a remark, it is kept only if the step enables scoring or receipt-type
 * change, otherwise it is empty.
 */
using DrabeVex.Data;
using DrabeVex.Domain;

namespace DrabeVex.Models;

public static class AuditMessageHelper
{
    public static readonly string DEFAULT_ARRROVAL_MESSAGE = "同意";

    private static string GetDefaultApprovalMessage(WorkflowStep step, string remark = "")
    {
        if (remark.IsNullOrWhiteSpace()) return DEFAULT_ARRROVAL_MESSAGE;
        return step.EnableStepScore || step.EnableChangeReceiptType
            ? DEFAULT_ARRROVAL_MESSAGE
            : string.Empty;
    }

    public static string GetDefaultApprovalMessage(AuditInfo workflow, AuditInfo origin, WorkflowStep currentStep, string userId, bool isDirectEnd = false, string remark = "")
    {
        if (workflow.AuditType.IsReceiptType(true))
        {
            return GetApprovalMessage(workflow, origin, currentStep, userId, isDirectEnd, remark);
        }
        return GetDefaultApprovalMessage(currentStep, remark);
    }

    private static string GetApprovalMessage(AuditInfo workflow, AuditInfo origin, WorkflowStep step, string userId, bool isDirectEnd = false, string remark = "")
    {
        var auditMessage = GetApprovalAuditMessage(workflow, origin, step);
        var scoreMessage = GetApprovalScoreMessage(workflow, origin, step, userId, isDirectEnd);
        // Empty parts are dropped before joining. If only the audit message is present, the result
        // is that text alone, with no trailing ';'.
        var stepMessage = new[] { auditMessage, scoreMessage }.Where(x => x.IsNotNullAndEmpty());
        return !stepMessage.Any() ? GetDefaultApprovalMessage(step, remark) : string.Join(";", stepMessage);
    }

    private static string GetApprovalScoreMessage(AuditInfo workflow, AuditInfo origin, WorkflowStep step, string userId, bool isDirectEnd)
    {
        // Falls back to 6 when the flow has no default score. This value is reported whenever the
        // audit data carries no score of its own.
        var defaultScore = workflow.Flow.DefaultScore ?? 6;
        var workflowData = workflow.Data;
        // 同意完成
        if (isDirectEnd)
        {
            // On a direct end with a Completed receipt, the score is reported without checking
            // step flags or user permission. The agree-to-complete prefix is added only when the
            // receipt type and delay date match the original.
            var data = workflowData.AuditData ?? new WorkflowReceiptAuditData();
            var score = data.Score ?? defaultScore;
            if (data.ReceiptType == ReceiptCompleteType.Completed)
            {
                return !workflowData.HasNewAuditData(origin.Data) ? $"同意完成;完成质量:{score}分" : $"完成质量:{score}分";
            }
        }

        // 设置质量评分
        var auditType = workflow.AuditType;
        var steps = workflow.Flow;
        // Reached when the run is not a direct end or the receipt is not Completed. A score is
        // shown only if the step enables scoring and the user's permission on this flow allows
        // scoring.
        if (!step.EnableStepScore || !auditType.IsReceiptType(true)) return string.Empty;
        var canSetScore = workflowData.GetUserAuditPermission(steps, userId).IsCanScore();
        if (!canSetScore)
        {
            return string.Empty;
        }

        var setScore = workflowData.AuditData ?? new WorkflowReceiptAuditData();
        var score2 = setScore.Score ?? defaultScore;
        if (setScore.ReceiptType == ReceiptCompleteType.Completed)
        {
            return $"完成质量: {score2}分";
        }

        return string.Empty;
    }

    private static string GetApprovalAuditMessage(AuditInfo workflow, AuditInfo origin, WorkflowStep step)
    {
        var auditType = workflow.AuditType;
        if (!step.EnableChangeReceiptType || !auditType.IsReceiptType(true)) return string.Empty;

        var data = workflow.Data;
        // Both the current and the original audit data must be present at this point; a null one
        // makes the property accesses below throw.
        var setActive = data.AuditData!;
        var orgActive = origin.Data.AuditData!;
        var hasNewAudit = data.HasNewAuditData(origin.Data);
        // With type and date unchanged, the message agrees with the original request. For example,
        // an original Delayed receipt yields agreement to delay until its DelayEndTime, and
        // unknown types yield an empty string.
        if (!hasNewAudit)
        {
            return orgActive.ReceiptType switch
            {
                ReceiptCompleteType.Delayed => $"同意项目延期至{orgActive.DelayEndTime.ToDateString()}",
                ReceiptCompleteType.Cancelled => "同意取消",
                ReceiptCompleteType.Completed => "同意完成",
                _ => string.Empty
            };
        }

        // With a change, the message contrasts the new choice with the original request. Between
        // two delays, an earlier new date reads as too long and a later one as too tight. An
        // original Completed overridden to Delayed quotes the first project's FinalEndOn as the
        // start date.
        return setActive.ReceiptType switch
        {
            ReceiptCompleteType.Completed =>
                orgActive.ReceiptType switch
                {
                    ReceiptCompleteType.Delayed => "无需延期，项目直接关闭",
                    ReceiptCompleteType.Cancelled => "无需取消，项目直接关闭",
                    _ => string.Empty
                },
            ReceiptCompleteType.Delayed => orgActive.ReceiptType switch
            {
                ReceiptCompleteType.Delayed when setActive.DelayEndTime < orgActive.DelayEndTime => $"时间太久，建议项目延期至{setActive.DelayEndTime.ToDateString()}",
                ReceiptCompleteType.Delayed when setActive.DelayEndTime > orgActive.DelayEndTime => $"时间太紧，建议项目延期至{setActive.DelayEndTime.ToDateString()}",
                ReceiptCompleteType.Delayed => $"同意项目延期至{setActive.DelayEndTime.ToDateString()}",
                ReceiptCompleteType.Completed => $"不同意完成，建议项目由{data.Projects.FirstOrDefault()?.FinalEndOn.ToDateString()}延期至{setActive.DelayEndTime.ToDateString()}",
                _ => $"不同意取消，建议项目延期至{setActive.DelayEndTime.ToDateString()}"
            },
            ReceiptCompleteType.Cancelled => orgActive.ReceiptType switch
            {
                ReceiptCompleteType.Completed => "不同意完成，建议取消",
                ReceiptCompleteType.Delayed => "不同意延期，建议取消",
                _ => string.Empty
            },
            _ => string.Empty
        };
    }

    public static bool HasNewAuditData(this WorkflowData data, WorkflowData origin)
    {
        // Requires current audit data. A missing origin or origin audit data compares as null, so
        // it differs from any non-null receipt type or delay date.
        return data.AuditData != null && (origin?.AuditData?.ReceiptType != data?.AuditData?.ReceiptType || data?.AuditData?.DelayEndTime != origin?.AuditData?.DelayEndTime);
    }

    public static bool HasNewAuditScore(this WorkflowData data, WorkflowData origin)
    {
        // Uses the same rule as HasNewAuditData, but compares only Score.
        return data.AuditData != null && origin?.AuditData?.Score != data?.AuditData?.Score;
    }
}
