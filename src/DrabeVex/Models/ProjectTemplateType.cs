/*
 * Lists import template kinds; User and Org carry Chinese labels, while Default has none.
 */
using System.ComponentModel;

namespace DrabeVex.Models;

public enum ProjectTemplateType
{
    Default = 0,
    [Description("用户导入模版")] User = 20,
    [Description("组织导入模版")] Org = 30
}
