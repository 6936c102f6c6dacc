/*
 * MediatR request with no result, carrying the approval, the user currently processing it and the
 * cancellation source.
 */
using MediatR;
using DrabeVex.Actors;
using DrabeVex.Data;

namespace DrabeVex.Application.Commands;

public class CancelConnectTodoCommand : IRequest
{
    public string CurrentProcessUserId { get; set; }
    public AuditInfo Workflow { get; set; }
    
    /// <summary>
    /// 取消回执发送待办来源
    /// </summary>
    public string FromSource { get; set; }
}
