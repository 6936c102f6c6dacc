/*
 * Identifies an attribute by integer Id and carries its type, name, remark, rank and disabled flag
 * for the current user; it has no Code field.
 */
using DrabeVex.Application.Interfaces;
using MediatR;
using DrabeVex.Data;

namespace DrabeVex.Application.Commands;

public class UpdateProjectAttributeCommand : IRequest<CommandResult>, ICurrentUserId
{
    public int Id { get; set; }
    public ProjectAttributeType Type { get; set; }
    public string Name { get; set; }
    public string Remark { get; set; }

    public int Rank { get; set; }

    public bool IsDisabled { get; set; }
    public string CurrentUserId { get; set; }
}
