/*
 * Log entry kinds. Codes in the tens cover sending and clearing OA to-do and to-read items, mobile
 * callbacks and workflow updates; codes from 100 up cover the different kinds of email.
 */
using System.ComponentModel;

namespace DrabeVex
{
    public enum OALogType
    {
        /// <summary>
        /// The ones digit tells a to-do (0) from a to-read (1): 10 and 11 for sending, 20 and 21
        /// for clearing.
        /// </summary>
        [Description("发待办")]
        CreateOA = 10,

        [Description("发待阅")]
        CreateReadOA = 11,

        [Description("消待办")]
        ElinimateOA = 20,

        [Description("消待阅")]
        ElinimateReadOA = 21,

        [Description("移动端回调")]
        OACallback = 30,

        [Description("工作流更新")]
        UpdateWorkflow = 40,

        [Description("发邮件")]
        SendEmail = 100,

        [Description("报表导出邮件")]
        SendReportEmail = 101,

        [Description("离职提醒邮件")]
        SendResignedEmail = 102,

        [Description("红灯超期提醒邮件")]
        SendRedLight15DaysEmail = 103,

        [Description("项目传阅提醒邮件")]
        ProjectViewerEmail = 104,
    }
}
