/*
 * User audit log kinds, grouped in bands: 10 to 23 for workflow events, 30 for plan removal, 40
 * for to-do removal, 50 to 71 for admin and account changes, the 80s for config edits, and 1000
 * and above for user actions such as downloads, login and viewing a to-do.
 */
using System.ComponentModel;

namespace DrabeVex
{
    public enum UserLogType
    {
        [Description("审批历史")]
        WorkflowLog = 10,

        /// <summary>
        /// 流程转办
        /// </summary>
        [Description("流程转办")]
        WorkflowTransfer = 20,

        /// <summary>
        /// Codes 21 to 23 extend the 20 band for attachment updates, abandoning a flow and
        /// replacing an approver.
        /// </summary>
        [Description("流程附件更新")]
        WorkflowAttachmentUpdation = 21,

        /// <summary>
        /// 流程废弃
        /// </summary>
        [Description("流程废弃")]
        WorkflowAbandon = 22,

        /// <summary>
        /// 审批人替换
        /// </summary>
        [Description("流程审批人替换")]
        WorkflowPersonReplace = 23,

        [Description("计划删除")]
        PlanRemove = 30,

        /// <summary>
        /// 待办删除
        /// </summary>
        [Description("待办删除")]
        OARemove = 40,

        [Description("设置管理员")]
        AdminUpdate = 50,

        [Description("设置权限")]
        PermissionUpdate = 51,

        [Description("修改密码")]
        AdminChangePassword = 60,

        [Description("创建登录账号")]
        AdminCreateAccount = 70,

        /// <summary>
        /// One code covers both enabling and disabling an account.
        /// </summary>
        [Description("启用/禁用账号")]
        Disabled = 71,

        [Description("配置项新增")]
        ConfigAdd = 80,

        [Description("配置项更新")]
        ConfigUpdate = 81,

        [Description("配置项删除")]
        ConfigDelete = 82,

        [Description("附件下载")]
        FileDownload = 1000,

        [Description("用户登录")]
        Login = 1010,

        /// <summary>
        /// Logged when binding a third-party user account fails.
        /// </summary>
        [Description("第三方用户账号绑定异常")]
        ThridPartyUserBindError = 1011,

        [Description("待办查看")]
        TodoView = 1020
    }
}
