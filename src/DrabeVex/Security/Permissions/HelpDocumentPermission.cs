/*
 * The help area exposes only a ShowMenu flag, labelled system help.
 */
using DrabeVex.Security;
namespace DrabeVex.Security.Permissions
{
    [PermissionKindAttribute(PermissionKind.HelpDocument, "系统帮助")]
    public enum HelpDocumentPermission
    {
        [PermissionDisplay("系统帮助")]
        ShowMenu = 1,
    }
}
