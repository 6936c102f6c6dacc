/*
 * Request naming an audit, hashed by its AuditId.
 */
using Proto.Router;

namespace DrabeVex.Application.Commands;

public class TagProjectInfoCommand : IRequest, IHashable
{
    public string AuditId { get; set; }

    public string HashBy()
    {
        return AuditId;
    }
}
