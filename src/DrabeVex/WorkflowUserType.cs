using System.ComponentModel;

namespace DrabeVex
{
    /// <summary>
    /// 流程设置的对应类型
    /// </summary>
    public enum WorkflowUserType
    {
        /// <summary>
        /// CustomUser means explicitly chosen users. The other values resolve people from the
        /// project, and 10–60 mirror ProjectRole.
        /// </summary>
        [Description("自定义用户")]
        CustomUser = 0,

        /// <summary>
        /// 项目创建人
        /// </summary>
        [Description("项目创建人")]
        ProjectCreator = 10,

        /// <summary>
        /// 项目管理员
        /// </summary>
        [Description("项目管理员")]
        ProjectManager = 20,

        /// <summary>
        /// 项目指令人
        /// </summary>
        [Description("项目指令人")]
        ProjectAssigner = 30,

        /// <summary>
        /// 项目责任人
        /// </summary>
        [Description("项目责任人")]
        ProjectPersonliable = 40,

        /// <summary>
        /// 项目第二责任人
        /// </summary>
        [Description("项目第二责任人")]
        ProjectSecondPersonliable = 41,

        /// <summary>
        /// 流程提交人
        /// </summary>
        [Description("流程提交人")]
        WorkflowSubmitUser = 50,

        /// <summary>
        /// 项目验收人
        /// </summary>
        [Description("项目验收人")]
        ProjectAccepter = 60,

        /// <summary>
        /// 过程调度责任人
        /// </summary>
        [Description("过程调度责任人")]
        SchedulePersonliable = 100,

        /// <summary>
        /// 过程调度发起人
        /// </summary>
        [Description("过程调度发起人")]
        ScheduleCreator = 101
    }

}
