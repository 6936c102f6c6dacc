/*
 * Scheduling data for a project: a remark, target end date, abnormal flag, receipt notes, status
 * light, actual end time, and the responsible person and their department. ScheduleMonth is
 * computed from TargetEndTime on each read and has no setter.
 */
using System;
using System.ComponentModel;
using NodaTime;

namespace DrabeVex.Domain
{
    /// 项目调度信息
    public class ScheduleInfo
    {
        [Description("调度意见")]
        public string Remark { get; set; }

        [Description("完成时间")]
        public LocalDate? TargetEndTime { get; set; }

        [Description("是否异常")]
        public bool IsAbnormal { get; set; }

        [Description("回执说明")]
        public string ReceiptRemark { get; set; }

        [Description("已审回执")]
        public string ApprovedReceipt { get; set; }

        /// <summary>
        /// Formats TargetEndTime with the "yyyy-MM" pattern through DateTimeExtension.ToDateString.
        /// How a null date renders depends on that helper.
        /// </summary>
        [Description("调度月份")]
        public string ScheduleMonth => DateTimeExtension.ToDateString(TargetEndTime, "yyyy-MM");

        [Description("状态灯")]
        public ProjectShowStatus Light { get; set; }

        /// <summary>
        /// Unlike TargetEndTime, this is a BCL DateTime that includes a time part, not a NodaTime
        /// LocalDate.
        /// </summary>
        [Description("实际完成时间")]
        public DateTime? ActualEndTime { get; set; }

        [Description("责任人ID")]
        public string ResponsiblePersonId { get; set; }

        [Description("责任人名称")]
        public string ResponsiblePersonName { get; set; }

        [Description("责任人部门编码")]
        public string ResponsibleOrgNumber { get; set; }

        [Description("责任人部门名称")]
        public string ResponsibleOrgName { get; set; }
    }
}
