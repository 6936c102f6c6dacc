/*
 * Sort keys for project lists: creation time, completion time or project status.
 */
using System.ComponentModel;

namespace DrabeVex
{
    public enum ProjectOrder
    {
        [Description("创建时间")]
        Created = 0,

        [Description("完成时间")]
        EndOn = 10,

        [Description("项目状态")]
        Status = 20,
    }
}
