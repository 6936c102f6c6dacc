using System.ComponentModel;

namespace DrabeVex
{
    /// <summary>
    /// List filters by the current user's relation to a project, such as responsible, assigned,
    /// followed, managed or created.
    /// </summary>
    public enum QueryProjectRole
    {
        /// <summary>
        /// 我负责的
        /// </summary>
        [Description("我负责的")]
        Responsible = 10,

        /// <summary>
        /// 我指令的
        /// </summary>
        [Description("我指令的")]
        Assigned = 20,

        /// <summary>
        /// 我关注的
        /// </summary>
        [Description("我关注的")]
        Followed = 30,

        /// <summary>
        /// 我管理的
        /// </summary>
        [Description("我管理的")]
        Managed = 40,

        /// <summary>
        /// 我下发的
        /// </summary>
        [Description("我下发的")]
        Created = 50,
    }
}
