/*
 * Request types for two actions: saving workflow data under an audit id and title, and starting an
 * issue workflow for a Puid from a named source. Both carry the current user's id.
 */
using Dapper;
using DrabeVex.Application.Interfaces;
using DrabeVex.Domain;

namespace DrabeVex.Application.Commands;

public class SaveAuditDataCommand: IRequest, ICurrentUserId {
    public string CurrentUserId { get; set; }
    public string AuditId { get; set; }
    public string Title { get; set; }
    
    public WorkflowData Data { get; set; }
}

public class NewIssueWorkflowCommand : IRequest<string>, ICurrentUserId
{
    public string Puid { get; set; }
    public string FromSource { get; set; }
    public string CurrentUserId { get; set; }
}
