/*
 * The report area exposes only ShowMenu, labelled project report.
 */
using DrabeVex.Security;
namespace DrabeVex.Security.Permissions
{
    [PermissionKindAttribute(PermissionKind.ProjectReport, "项目报表")]
    public enum ProjectReportPermission
    {
        [PermissionDisplay("项目报表")]
        ShowMenu = 1,
    }

}
