/*
 * Project area flags are powers of two, so 1, 16 and 2048 combine by OR into one int, for example
 * 2065 for all three.
 */
using DrabeVex.Security;

namespace DrabeVex.Security.Permissions
{
    [PermissionKindAttribute(PermissionKind.Project, "项目管理")]
    public enum ProjectPermission
    {
        [PermissionDisplay("项目中心")]
        ShowMenu = 1,

        [PermissionDisplay("批量删除")]
        BatchDelete = 16,

        [PermissionDisplay("允许创建第5层项目")]
        Create5LevelProject = 2048,
    }
}
