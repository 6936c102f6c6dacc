/*
 * The work center area has only the ShowMenu flag.
 */
using DrabeVex.Security;

namespace DrabeVex.Security.Permissions
{
    [PermissionKindAttribute(PermissionKind.WorkCenter, "工作中心")]
    public enum WorkCenterPermission
    {
        [PermissionDisplay("工作中心")]
        ShowMenu = 1,
    }
}
