/*
 * Defines a named workflow template keyed by Code, whose Data holds the step layout, together with
 * a WorkflowType extension that classifies types. IsReceiptType returns false only for Issue and
 * Change.
 */
using Dapper.Smoothie;
using DrabeVex.Data;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations.Schema;

namespace DrabeVex.Domain
{
    [DisplayName("项目计划模板")]
    public class WorkflowTemplate : EntityBase
    {
        [Description("模板 ID"), ExplicitKey]
        public string Code { get; set; }

        [Description("工作流数据")]
        public WorkflowSteps Data { get; set; }

        [Description("模板标题")]
        public string Name { get; set; }

        [Description("是否已删除")]
        public bool IsDeleted { get; set; }

        [Description("流程类型")]
        public WorkflowType Type { get; set; }

        [Description("是否默认模版")]
        public bool IsDefault { get; set; }

        [Description("是否在使用中"), Write(false)]
        public bool IsInUsing { get; set; }
    }

    public static class WorkflowTypeExtensions
    {
        public static bool IsReceiptType(this WorkflowType type)
        {
            // Every value other than Issue and Change, whether listed in the enum or not, falls to
            // default and counts as a receipt type.
            switch (type)
            {
                case WorkflowType.Issue:
                case WorkflowType.Change:
                    return false;
                default:
                    return true;
            }
        }
    }
}
