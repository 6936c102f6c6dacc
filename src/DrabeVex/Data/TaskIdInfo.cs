/*
 * Holds a counter per type and month: Type and YearMonth together form the key, and SeqNum holds
 * the current value.
 */
using Dapper.Smoothie;
using System;
using System.ComponentModel;

namespace DrabeVex.Data
{
    public class TaskIdInfo
    {
        [Description("审批类型"), ExplicitKey]
        public int Type { get; set; }

        [ExplicitKey]
        [Description("年月（202007格式）")]
        public string YearMonth { get; set; } = DateTime.Now.ToString("yyyyMM");

        [Description("当前索引值")]
        public int SeqNum { get; set; }
    }
}
