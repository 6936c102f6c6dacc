using System.ComponentModel;

namespace DrabeVex
{
    /// <summary>
    /// Roles a user can hold on a project. Values 10–60 line up with the same members in
    /// WorkflowUserType, so keep both enums in step when adding a role.
    /// </summary>
    public enum ProjectRole
    {
        /// <summary>
        /// 项目创建人
        /// </summary>
        [Description("创建人")]
        ProjectCreator = 10,

        /// <summary>
        /// 项目管理员
        /// </summary>
        [Description("管理员")]
        ProjectManager = 20,

        /// <summary>
        /// 项目指令人
        /// </summary>
        [Description("指令人")]
        ProjectAssigner = 30,

        /// <summary>
        /// 项目责任人
        /// </summary>
        [Description("责任人")]
        ProjectPersonliable = 40,

        /// <summary>
        /// 流程中项目回执人, 流程创建人
        /// </summary>
        [Description("回执人")]
        WorkflowSubmitUser = 50,

        /// <summary>
        /// 项目验收人
        /// </summary>
        [Description("验收人")]
        ProjectAccepter = 60,
    }
}
