/*
 * The home area has only the ShowMenu flag.
 */
using DrabeVex.Security;

namespace DrabeVex.Security.Permissions
{
    [PermissionKindAttribute(PermissionKind.Home, "首页")]
    public enum HomePermission
    {
        [PermissionDisplay("首页")]
        ShowMenu = 1,
    }
}
