/*
 * Removes one user as manager of an attribute, identified by its code together with its type.
 */
using DrabeVex.Data;
using MediatR;

namespace DrabeVex.Application.Commands;

public class RemoveProjectAttributeManagerCommand : IRequest<CommandResult>
{
    public string UserId { get; set; }

    public string AttributeCode { get; set; }
    public ProjectAttributeType AttributeType { get; set; }
}
