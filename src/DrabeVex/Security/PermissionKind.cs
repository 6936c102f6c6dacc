/*
 * Top-level permission areas; each enum under Permissions is tagged with one of these through
 * PermissionKindAttribute.
 */
namespace DrabeVex.Security
{
    /// <summary>
    /// 系统权限类型
    /// </summary>
    public enum PermissionKind
    {
        Home = 10,

        Project = 20,

        WorkCenter = 30,

        ProjectReport = 40,

        ArchiveProject = 50,

        HelpDocument = 60,

        SystemManagement = 100,
    }
}
