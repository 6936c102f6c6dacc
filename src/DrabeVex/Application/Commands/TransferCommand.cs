/*
 * Request that hands an audit to another account, with a remark, optional flow, data and
 * attachments, and a mobile flag; it hashes by the audit Id.
 */
using System.ComponentModel;

namespace DrabeVex.Application.Commands;

[RequestPerformanceLogger(10000)]
public class TransferCommand : IRequest, IAuditInfo
{
    public string Id { get; set; }
    
    [Description("转办意见")]
    public string Remark { get; set; }
    
    [Description("接收人")]
    public string Account { get; set; }

    [Description("工作流数据")] 
    public WorkflowSteps Flow { get; set; }
    [Description("审批数据")]
    public WorkflowData? Data { get; set; }
    
    public bool IsFromMobile { get; set; }

    [Description("附件数据")]
    public WorkflowAttachmentData? Attachments { get; set; }
    
    [OpenApiIgnore]
    public string UserId { get; set; }

    private string? _currentUser;

    /// <summary>
    /// Returns the value set explicitly, or UserId while none is set; setting null makes it fall
    /// back to UserId again.
    /// </summary>
    public string CurrentProcessPersonId
    {
        get => _currentUser ?? UserId;
        set => _currentUser = value;
    }
    
    public string HashBy()
    {
        return Id;
    }
}
