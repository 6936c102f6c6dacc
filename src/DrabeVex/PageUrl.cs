/*
 * Builds front-end route paths for workflow pages: each method switches on AuditType,
 * ProjectIssue, ProjectChange and ProcessSchedule get their own routes, and every other type falls
 * to the default arm. In GetWorkflowReadUrl that default arm appends id to the project path only
 * when achieved is true, e.g. /projects/p1/7 versus /projects/p1. GetHtmlUrlText wraps a label and
 * URL in an anchor that opens in a new window.
 */
namespace DrabeVex
{
    /// <summary>
    /// 工作流页面跳转Url地址
    /// </summary>
    public static class PageUrl
    {
        /// <summary>
        /// 查看工作流数据页面
        /// </summary>
        public static string GetWorkflowReadUrl(AuditType type, string id, string puid, bool achieved = false) => type switch
        {
            AuditType.ProjectIssue => $"/audits/project-issue/{id}",

            AuditType.ProjectChange => $"/audits/project-change/{id}",

            AuditType.ProcessSchedule => $"/audits/schedule/{id}",

            _ => achieved ? $"/projects/{puid}/{id}" : $"/projects/{puid}",
        };

        /// <summary>
        /// 审批工作流数据页面
        /// </summary>
        public static string GetTaskApprovalUrl(AuditType type, string id) => type switch
        {
            AuditType.ProjectIssue => $"/works/workflow-approve-issue/{id}",

            AuditType.ProjectChange => $"/works/workflow-approve-change/{id}",

            AuditType.ProcessSchedule => $"/works/workflow-approve-schedule/{id}",

            _ => $"/works/workflow-approve-receipt/{id}",
        };

        /// <summary>
        /// 代办工作流数据页面
        /// </summary>
        public static string GetTaskTodoUrl(AuditType type, string id) => type switch
        {
            AuditType.ProjectIssue => $"/works/project-issue-audit/{id}",

            AuditType.ProjectChange => $"/works/project-change-audit/{id}",

            AuditType.ProcessSchedule => $"/works/workflow-schedule-audit/{id}",

            _ => $"/works/workflow-receipt-audit/{id}",
        };

        /// <summary>
        /// Same path as GetWorkflowReadUrl's default arm when achieved is false.
        /// </summary>
        public static string GetProjectDetailUrl(string puid) => $"/projects/{puid}";

        public static string GetHtmlUrlText(string content, string url)
        {
            // The label is placed inside “ ” marks and the url is inserted as given.
            return $"<a href=\"{url}\" target=_blank>“{content}”</a>";
        }
    }
}
