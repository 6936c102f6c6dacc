/*
 * Extends the project model with fields for a project listing: follow and stakeholder flags,
 * workflow and change status, matched project ids, the receipt user's details and an action set.
 * ProjectActions groups five permission booleans, one per operation.
 */
using DrabeVex.Domain;

namespace DrabeVex.Models;

public class ProjectCenterModel : ProjectModel, IProjectCenterModel
{
    /// <summary>
    /// 是否关注（为关系者）
    /// </summary>
    public bool IsFollow { get; set; }

    /// <summary>
    /// 流程状态
    /// </summary>
    public string FlowStatus { get; set; }
    /// <summary>
    /// 是否变更中
    /// </summary>
    public bool IsChangeing { get; set; }
    /// <summary>
    /// 变更状态
    /// </summary>
    public string ChangeStatus { get; set; }
    /// <summary>
    /// 当前用户是否为相关人员
    /// </summary>
    public bool CurrentUserIsProjectStakeholder { get; set; }
    
    public ProjectCenterItemType ItemType { get; set; }

    public long[] MatchedProjectIds { get; set; }

    public string ReceiptUserId { get; set; }

    public string ReceiptUserOrgNumber { get; set; }

    public string ReceiptUserName { get; set; }
    public string ReceiptUserOrgFullPath { get; set; }
    
    /// <summary>
    /// 操作权限
    /// </summary>
    public ProjectActions Actions { get; set; } = new ProjectActions();
}

public class ProjectActions
{
    public bool IsCanChange { get; set; }
    public bool IsCanAdd { get; set; }
    public bool IsCanTurnReceipt { get; set; }
    public bool IsCanSchedule { get; set; }

    public bool IsCanChangeProjectViewer { get; set; }
}
