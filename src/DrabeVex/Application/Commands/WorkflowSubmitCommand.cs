/*
 * Request carrying a workflow submission: its type and data key, title, id, url, flow, data,
 * attachments, linked receipt ids, remark and user.
 */
using System.ComponentModel;

namespace DrabeVex.Application.Commands;

public class WorkflowSubmitCommand : IRequest
{
    [Description("审批类型")] public AuditType AuditType { get; set; }

    [Description("审批类型数据 Key")] public string DataKey { get; set; }

    [Description("审批主题")] public string Title { get; set; }

    [Description("审批 ID")] public string Id { get; set; }

    [Description("审批前端 URL 地址")] public string Url { get; set; }

    [Description("工作流数据")] public WorkflowSteps? Flow { get; set; }

    [Description("审批数据")]
    public WorkflowData? Data { get; set; }

    [Description("附件数据")] public WorkflowAttachmentData? Attachments { get; set; }

    [Description("关联回执流程ID")]
    public string[] ConnectedAuditIds { get; set; } = Array.Empty<string>();

    [Description("提交意见")] public string Remark { get; set; }

    [OpenApiIgnore] public string UserId { get; set; }

    /// <summary>
    /// Starts false; EnableUpdateMode sets it and IsUpdate reads it.
    /// </summary>
    private bool _isUpdate = false;

    public void EnableUpdateMode()
    {
        _isUpdate = true;
    }

    public bool IsUpdate()
    {
        return _isUpdate;
    }
}
