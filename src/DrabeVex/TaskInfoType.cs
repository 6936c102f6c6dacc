/*
 * Source of a to-do item: to-read notices at 0, then flow approval, project receipt, project issue
 * and project change in steps of ten.
 */
using System.ComponentModel;

namespace DrabeVex
{
    /// <summary>
    /// 待办来源
    /// </summary>
    public enum TaskInfoType
    {
        [Description("待阅")]
        Notify = 0,

        [Description("流程审批")]
        Flow = 10,

        [Description("项目回执")]
        Receipt = 20,

        [Description("项目立项")]
        Issue = 30,

        [Description("项目变更")]
        Change = 40
    }
}
