/*
 * Entity mapped to table audit_info that holds one approval: its identity, type, current
 * responsible person, workflow steps and data, status, linked receipts and attachments.
 * Write(false) members are computed or joined display values. Actions has no initializer, so it
 * stays null until InitActions or UpdateIsTransferAction runs. The methods answer view questions
 * from Status, Flow, Data and Actions: chatting on the current step, attachment presence, transfer
 * permission, detail-page choice, and serial-number column width.
 */
using System.ComponentModel;
using Dapper.Smoothie;
using DrabeVex.Data;
using DrabeVex.Domain;
using Microsoft.AspNetCore.Mvc;

namespace DrabeVex.Models;

[Table("audit_info")]
public class AuditModel : EntityBase
{
    [Description("审批 ID")] public string Id { get; set; }

    [Description("审批单号")] public string Code { get; set; }

    [Description("审批主题")] public string Title { get; set; }

    [Description("审批意见")] public string Remark { get; set; }

    [Description("审批类型")] public AuditType AuditType { get; set; }

    [Description("审批类型")]
    [Write(false)]
    public string AuditTypeName => AuditType.GetDescription();

    [Description("当前责任人ID")] public string ResponsiblePerson { get; set; }

    [Description("当前责任人姓名")]
    [Write(false)]
    public string ResponsiblePersonName { get; set; }

    [Description("当前责任人单位编码")]
    [Write(false)]
    public string ResponsiblePersonOrgNumber { get; set; }

    [Description("当前责任人单位")]
    [Write(false)]
    public string ResponsiblePersonOrgFullPath { get; set; }

    [Description("创建人姓名")]
    [Write(false)]
    public string CreatedByName { get; set; }

    public string DataKey { get; set; }

    [Description("工作流数据")] public WorkflowSteps Flow { get; set; }

    [Description("审批数据")] public WorkflowData Data { get; set; } = new();

    [Description("审批状态")] public AuditStatus Status { get; set; }

    [Description("审批状态")]
    [Write(false)]
    public string StatusName => Status.GetDescription();

    [Description("是否被其他流程关联")]
    [Write(false)]
    public bool IsConnected => ConnectReceiptId.IsNotNullAndWhiteSpace();

    [Description("关联回执流程")] public string ConnectReceiptId { get; set; }

    [Description("关联回执流程")] public string[] ConnectedAuditIds { get; set; } = [];
    [Description("附件")] public WorkflowAttachmentData Attachments { get; set; } = new();

    [Write(false)] public WorkflowActions Actions { get; private set; }

    public bool IsDeleted { get; set; }

    public void InitActions(string currentUser, bool isCareCurrentUser = true)
    {
        // Replaces any earlier Actions. IsDetailPage reads Actions, so one of the two initializers
        // must run before it when the status alone does not decide.
        Actions = new WorkflowActions(this, currentUser, isCareCurrentUser);
    }

    /// <summary>
    /// 更新移交操作，此方式创建的审批人移交操作请特别小心。
    /// </summary>
    /// <param name="isCanTransfer">是否允许移交</param>
    public void UpdateIsTransferAction(bool isCanTransfer)
    {
        // Replaces any Actions built by InitActions with one constructed from the flag alone,
        // without the audit or the user.
        Actions = new WorkflowActions(isCanTransfer);
    }

    public bool IsChatting(bool isCareCurrentUser, string userId = null)
    {
        if (Status == AuditStatus.Reviewing)
        {
            // Flow.Current is used as a zero-based index into Steps, and ElementAt throws if it is
            // out of range.
            var currentStep = Flow.Steps.ElementAt(Flow.Current);
            // When isCareCurrentUser is false, any chatting person on the step counts. Otherwise
            // only entries whose UserId equals userId count, so a null userId matches only persons
            // with a null UserId.
            return !isCareCurrentUser
                ? currentStep.Persons.Any(p => p.IsChatting)
                : currentStep.Persons.Any(p => p.UserId == userId && p.IsChatting);
        }

        return false;
    }

    public bool HasFlowAttachments(bool excludePrivateAttachments = false)
    {
        if (!excludePrivateAttachments)
        {
            // A null Attachments or a null Items list counts as having no attachments.
            return Attachments?.Items?.Any() == true;
        }

        // Only items with a null or empty Puid are counted in this mode.
        var checkFilesList = Attachments?.Items?.Where(w => w.Puid.IsNullOrEmpty())?.ToList();
        return checkFilesList?.Any() == true;
    }

    public bool IsCanTransfer(Func<bool> check = null)
    {
        if (IsDeleted) return false;
        // A deleted audit never transfers. Otherwise the status must allow transfer, and the
        // optional check runs only when it does, because && short-circuits.
        return check != null ? Status.IsCanTransfer() && check() : Status.IsCanTransfer();
    }

    public bool IsDetailPage(bool checkSubmit = false)
    {
        // A Reviewing audit shows the edit page unless Actions marks it as detail. With
        // checkSubmit, every submitted status shows the detail page.
        return !checkSubmit
            ? Status != AuditStatus.Reviewing || Actions.IsDetail
            : !Status.IsUnSubmitted() || Actions.IsDetail;
    }

    public double GetSnColWidth(int minWidth = 62)
    {
        // With no projects the width is 0, not minWidth.
        if (!(Data?.Projects?.Count > 0)) return 0;
        var list = new List<double>();
        // This dictionary is shared across every GetSnAt call in the loop.
        var result = new Dictionary<string, string>();
        foreach (var project in Data?.Projects)
        {
            var chars = project.GetSnAt(Data?.Projects, result).ToCharArray();
            // Width starts at 34 and adds 3.8 per '.' and 8.5 per other character. For example,
            // "1.2" gives 34 + 8.5 + 3.8 + 8.5 = 54.8, which the default minimum of 62 then
            // overrides.
            var wider = chars.Aggregate(34.0, (sum, item) => '.' == item ? sum + 3.8 : sum + 8.5);
            list.Add(wider);
        }

        list.Add(minWidth);
        return list.Max();
    }
}
