/*
 * Request carrying everything needed to save a workflow audit: its content, the linked receipt
 * audit ids, the current handler and an optional creation time. Update mode is a private flag that
 * can only be turned on.
 */
using System.ComponentModel;
using NorvoRix.Diffs;
using DrabeVex.Application.Exceptions;
using DrabeVex.Application.Mappings;
using DrabeVex.Models;
using NodaTime;

namespace DrabeVex.Application.Commands;

public class WorkflowSaveCommand : IRequest
{
    [Description("审批类型")] public AuditType AuditType { get; set; }

    [Description("审批主题")] public string Title { get; set; }

    [Description("审批 ID")] public string Id { get; set; }

    [Description("审批前端 URL 地址")] public string Url { get; set; }

    [Description("工作流数据")] public WorkflowSteps? Flow { get; set; }
    
    [Description("审批数据")]
    public WorkflowData? Data { get; set; }

    [Description("附件数据")] public WorkflowAttachmentData? Attachments { get; set; }

    [OpenApiIgnore] public string UserId { get; set; }

    [Description("关联回执流程ID")]
    public string[] ConnectedAuditIds { get; set; } = Array.Empty<string>();

    [Description("意见说明")] public string Remark { get; set; }

    [Description("当前处理人")] public string ResponsiblePerson { get; set; }
    
    public DateTime? CreatedOn { get; set; }


    /// <summary>
    /// Starts false; EnableUpdateMode is the only way to set it, and no call turns it back off.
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
