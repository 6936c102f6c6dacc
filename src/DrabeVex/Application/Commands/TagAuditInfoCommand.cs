/*
 * Request that tags an audit with its source, type and current user; its hash key is AuditId, so
 * all tags for one audit hash alike.
 */
using DrabeVex.Application.Interfaces;
using static DrabeVex.Extensions;
using Proto.Router;

namespace DrabeVex.Application.Commands;

public class TagAuditInfoCommand : ICurrentUserId, IRequest, IHashable
{
    public string CurrentUserId { get; set; }

    public string AuditId { get; set; }

    public AuditType Type { get; set; }
    
    public string FromSource { get; set; }

    public string HashBy()
    {
        return AuditId;
    }
}
