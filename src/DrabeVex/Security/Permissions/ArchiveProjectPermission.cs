/*
 * The archive area has a single flag, ShowMenu, labelled project archiving.
 */
using DrabeVex.Security;

namespace DrabeVex.Security.Permissions
{
    [PermissionKindAttribute(PermissionKind.ArchiveProject, "项目归档")]
    public enum ArchiveProjectPermission
    {
        [PermissionDisplay("项目归档")]
        ShowMenu = 1,
    }
}
