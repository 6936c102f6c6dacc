/*
 * Codes for API data kinds, grouped by hundreds: 100s for issuing a project, 200 for a change,
 * 300s for a receipt and its form validation.
 */
using System.ComponentModel;

namespace DrabeVex.Domain
{
    public enum ApiDataType
    {
        [Description("项目下发")]
        Issue = 100,
        [Description("创建项目下发单")]
        CreateIssueWorkflow = 110,

        [Description("项目变更")]
        Change = 200,

        [Description("项目回执")]
        Receipt = 300,
        [Description("项目回执表单校验")]
        ReceiptFormLinkValidate = 310,
    }
}
