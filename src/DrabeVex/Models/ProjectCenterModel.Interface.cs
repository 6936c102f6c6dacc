using DrabeVex.Domain;

namespace DrabeVex.Models;

/// <summary>
/// Project is zero, so an unset item type reads as a plain project.
/// </summary>
public enum ProjectCenterItemType
{
    Project = 0,
    ScheduleGroup = 20,
    Schedule = 21,
}

public interface IProjectCenterModel : IProjectModel
{
    /// <summary>
    /// 是否已关注
    /// </summary>
    bool IsFollow { get; set; }

    /// <summary>
    /// 流程状态
    /// </summary>
    string FlowStatus { get; set; }

    /// <summary>
    /// 当前是否处于变更进程中
    /// </summary>
    bool IsChangeing { get; set; }

    /// <summary>
    /// 变更状态
    /// </summary>
    string ChangeStatus { get; set; }

    /// <summary>
    /// 写作可进行的动作列表
    /// </summary>
    ProjectActions Actions { get; set; }

    /// <summary>
    /// 当前用户是否设置为本工程的项目干系人
    /// </summary>
    bool CurrentUserIsProjectStakeholder { get; set; }

    /// <summary>
    /// 项目中心项目的类型
    /// 项目/进度计划组/进度计划
    /// </summary>
    ProjectCenterItemType ItemType { get; set; }
    /// <summary>
    /// The receipt fields describe the user currently handling the receipt and may be empty when
    /// there is none.
    /// </summary>
    string ReceiptUserId { get; set; }
    string ReceiptUserOrgNumber { get; set; }
    string ReceiptUserName { get; set; }
    string ReceiptUserOrgFullPath { get; set; }
}
