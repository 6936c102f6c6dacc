using DrabeVex.Domain;
using DrabeVex.Services;

namespace DrabeVex.Models;

/// <summary>
/// View model for approving a change. It wraps the current audit node together with who is viewing
/// it.
/// </summary>
public class WorkflowApproveChangeViewModel(AuditModel workflowInfo, string currentUserId, bool isAdmin)
{
    /// <summary>
    /// id
    /// </summary>
    public string Id => WorkflowInfo?.Id;

    /// <summary>
    /// 当前审批节点
    /// </summary>
    public AuditModel WorkflowInfo { get; } = workflowInfo;
    /// <summary>
    /// 当前用户id
    /// </summary>
    public string CurrentUserId { get; } = currentUserId;
    /// <summary>
    /// 当前工作流是否拥有抄送信息
    /// </summary>
    public bool HasCopyInfos => WorkflowInfo?.Data?.CopyInfos?.Items?.Any() == true ||
        WorkflowInfo?.Data?.CopyInfos?.OrgItems?.Any() == true;

    /// <summary>
    /// 当前是否拥有流程附件
    /// </summary>
    public bool HasFlowAttachments => WorkflowInfo.HasFlowAttachments(true);

    /// <summary>
    /// 当前用户是否是系统管理员
    /// </summary>
    public bool IsSystemAdmin { get; } = isAdmin;
}
