using DrabeVex.Domain;
using DrabeVex.Security;
using System.ComponentModel;

namespace DrabeVex.Models;

#region Admin相关Model

/// <summary>
/// 管理员模型-extend
/// </summary>
public class AdminUserModel : UserInfo
{
    /// <summary>
    /// 事业部编码
    /// </summary>
    [Description("事业部")]
    public string DivisionOrgNumber { get; set; }
    /// <summary>
    /// 项目分类key
    /// </summary>
    [Description("细分类")]
    public string ProjectCategoryKey { get; set; }
    /// <summary>
    /// 项目群key
    /// </summary>
    [Description("项目群")]
    public string ProjectGroupKey { get; set; }


    /// <summary>
    /// 事业部名称
    /// </summary>
    [Description("事业部名称")]
    public string DivisionOrgName { get; set; }
    /// <summary>
    /// 项目分类名称
    /// </summary>
    [Description("细分类名称")]
    public string CategoryName { get; set; }
    /// <summary>
    /// 项目群名称
    /// </summary>
    [Description("项目群名称")]
    public string ProjectGroupName { get; set; } = default!;
    /// <summary>
    /// 创建时间
    /// </summary>
    [Description("创建时间")]
    public DateTime CreatedOn { get; set; }
}
#endregion

#region Manager相关Model

/// <summary>
/// An organisation node as shown in the manager tree.
/// </summary>
public class ChildOrganizationModel
{
    /// <summary>
    /// key
    /// </summary> 
    public string OrgNumber { get; set; }
    /// <summary>
    /// OrgType here is a string, and Type holds the enum form.
    /// </summary>
    public string OrgType { get; set; }
    public OrgType Type { get; set; }
    public OrgStatus OrgStatus { get; set; }
    /// <summary>
    /// 部门名称
    /// </summary>
    public string OrgName { get; set; }
    /// <summary>
    /// 部门全路径
    /// </summary>
    public string OrgFullPath { get; set; }
    /// <summary>
    /// 父级
    /// </summary>
    public string ParentOrgNumber { get; set; }
    /// <summary>
    /// 部门简称
    /// </summary>
    public string OrgShortName { get; set; }
    /// <summary>
    /// 部门唯一识别名-userId or projectGroupKey...
    /// </summary>
    public string OrgUniqueName { get; set; }
    /// <summary>
    /// 是否有子类
    /// </summary>
    public bool HasChildren { get; set; }
    /// <summary>
    /// 可编辑
    /// </summary>
    public bool IsCanUpdate { get; set; }
}


/// <summary>
/// Extends OrganizationManager with display fields for the manager list.
/// </summary>
public class OrganizationManagerModel : OrganizationManager
{
    /// <summary>
    /// 完整路径
    /// </summary>
    public string OrgFullPath { get; set; }
    /// <summary>
    /// 名称
    /// </summary>
    public string Name { get; set; }
    /// <summary>
    /// 用户状态
    /// </summary>
    public string UserStatus { get; set; }
    /// <summary>
    /// 用户状态名字
    /// </summary>
    public string UserStatusName { get; set; }
    /// <summary>
    /// 不可修改删除
    /// </summary>
    public bool IsDisabled { get; set; }
}

/// <summary>
/// One page of manager results, with Total giving the overall count.
/// </summary>
public class OrganizationManagersResult
{
    public IEnumerable<OrganizationManagerModel> List { get; set; }
    public int Page { get; set; }
    public int Total { get; set; }
}

#endregion

#region Permission相关Model

/// <summary>
/// 权限model
/// </summary>
public
class PermissionItem
{
    /// <summary>
    /// 权限类型
    /// </summary>
    public PermissionKind Kind { get; set; }

    /// <summary>
    /// 权限名称
    /// </summary>
    public string Name { get; set; }

    /// <summary>
    /// 权限选项值
    /// </summary>
    public List<PermissionOptionItem> Options { get; set; } = [];
}

/// <summary>
/// 权限选项值
/// </summary>
public class PermissionOptionItem
{
    /// <summary>
    /// 名称
    /// </summary>
    public string Name { get; set; }

    /// <summary>
    /// 值
    /// </summary>
    public int Value { get; set; }
}

/// <summary>
/// One page of user results for the permission view.
/// </summary>
public class PermissionUsersResult
{
    public IEnumerable<PermissionUsersModel> List { get; set; }
    public int Page { get; set; }
    public int Total { get; set; }
}

/// <summary>
/// A user entry in the permission user list.
/// </summary>
public class PermissionUsersModel
{
    /// <summary>
    /// key
    /// </summary> 
    public string UserId { get; set; }
    /// <summary>
    /// 名称
    /// </summary>
    public string Name { get; set; }
    /// <summary>
    /// 部门全路径
    /// </summary>
    public string OrgFullPath { get; set; }
}

/// <summary>
/// A user entry on the user-project list.
/// </summary>
public class UsersProjectsModel
{
    /// <summary>
    /// key
    /// </summary> 
    public string UserId { get; set; }
    /// <summary>
    /// 名称
    /// </summary>
    public string Name { get; set; }
    /// <summary>
    /// CanDelete controls whether the row can be removed.
    /// </summary>
    public string CreatedBy { get; set; }
    public bool CanDelete { get; set; }
}

/// <summary>
/// One page of user-project results.
/// </summary>
public class UsersProjectsResult
{
    public IEnumerable<UsersProjectsModel> List { get; set; }
    public int Page { get; set; }
    public int Total { get; set; }
}



#endregion
