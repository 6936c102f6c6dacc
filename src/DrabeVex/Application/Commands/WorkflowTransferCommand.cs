/*
 * Request that transfers a stored audit record to another account. The processing person falls
 * back to UserId until it is set explicitly.
 */
using DrabeVex.Data;

namespace DrabeVex.Application.Commands;

public class WorkflowTransferCommand:IRequest
{
    public AuditInfo Workflow { get; set; }
    
    public string Account { get; set; }
    
    [OpenApiIgnore]
    public string UserId { get; set; }
    
    private string? _currentUser;

    public string CurrentProcessPersonId
    {
        get => _currentUser ?? UserId;
        set => _currentUser = value;
    }
    public string Remark { get; set; }
    public bool IsFromMobile { get; set; }
}
