/*
 * Tells a regular org-chart unit (0) from a project group (10).
 */
using System.ComponentModel;

namespace DrabeVex
{
    public enum OrgType
    {
        [Description("组织架构")]
        Default = 0,

        [Description("项目组")]
        ProjectOrg = 10
    }
}
