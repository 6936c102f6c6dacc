/*
 * System management flags are distinct powers of two, so any set of them combines by OR into one
 * int. For example, ShowMenu, UserManagement and CheckTodo give 1 + 4 + 128 = 133.
 */
namespace DrabeVex.Security.Permissions
{
    [PermissionKindAttribute(PermissionKind.SystemManagement, "系统管理")]
    public enum SystemManagementPermission
    {
        [PermissionDisplay("系统管理")]
        ShowMenu = 1,

        [PermissionDisplay("成员与部门")]
        OrganizationManager = 2,

        [PermissionDisplay("用户管理")]
        UserManagement = 4,

        [PermissionDisplay("系统配置")]
        SystemDictionary = 8,

        [PermissionDisplay("工作移交")]
        WorkHandover = 16,

        [PermissionDisplay("授权管理")]
        AuthorizationManagement = 32,

        [PermissionDisplay("查看待办")]
        CheckTodo = 128
    }
}
