/*
 * Marks a receipt link: not linked (0), main flow (1) or sub-flow (2).
 */
using System.ComponentModel;

namespace DrabeVex.Domain
{
    public enum ConnectReceiptType
    {
        [Description("未关联")]
        None = 0,

        [Description("主流程")]
        Master = 1,

        [Description("子流程")]
        Slave = 2,
    }
}
